/// <summary>The store a build is made for.</summary>
public enum PlatformTarget
{
    GOOGLE,
    AMAZON
}
