/// <summary>Which way an image's alpha moves during a fade.</summary>
public enum FadeDirection
{
    FadeIn,
    FadeOut
}
