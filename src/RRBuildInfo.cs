/*
 * Gives one shared RRBuildInfo whose GameVersion reads RR_BUILD_CONST.GAME_VERSION on each access.
 */
namespace RR_BuildInfo
{
    /// <summary>Facts about this build, read from RR_BUILD_CONST.</summary>
    public class RRBuildInfo
    {
        private static readonly RRBuildInfo info = new RRBuildInfo();

        public static RRBuildInfo GetInfo()
        {
            return info;
        }

        public string GameVersion
        {
            get { return RR_BUILD_CONST.GAME_VERSION; }
        }
    }
}
