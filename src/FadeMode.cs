/// <summary>Which way a menu background's alpha moves during a cross-fade.</summary>
public enum FadeMode
{
    FadeIn,
    FadeOut
}
