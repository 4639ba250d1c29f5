// Stand-in for the maker's ad-mediation plugin: keeps whether the full version is on.
namespace RRMediation
{
    public static class RRMediationController
    {
        public static bool IsFullVersion;
    }
}
