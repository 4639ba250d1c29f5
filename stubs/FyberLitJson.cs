// Stand-in for the ad SDK's JSON namespace, which UserInfo.cs only imports; declared empty.
namespace FyberLitJson
{
    internal static class Namespace { }
}
