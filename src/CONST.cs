/*
 * Holds the values the rest of the game shares: scene names that Scenes.Build switches on,
 * PlayerPrefs key strings, game-mode names, store and build flags, menu layout helpers, and car
 * tuning and scoring numbers. Most members are compile-time constants, copied into the code that
 * uses them. The few properties read live state (the store, PlayerPrefs or the screen) on every
 * access, and nothing is cached, so their answers follow that state as it changes.
 */
using UnityEngine;

/// <summary>
/// Game-wide constants: scene names, PlayerPrefs keys, store and menu settings, and the car's
/// tuning and scoring values.
/// </summary>
public class CONST
{
    // Scenes
    public const string MAIN_MENU = "MainMenu";
    /// <summary>
    /// Scene names must match the names used when loading scenes. Scenes.Build recognises only
    /// MainMenu and DEFAULT_TRACK.
    /// </summary>
    public const string CAR_SELECTION = "CarSelection";
    public const string OPTIONS = "Options";
    public const string BONUS = "Bonus";
    public const string DMC_SHOP = "Shop";
    public const string UPGRADE = "Upgrade";
    public const string TRACK1 = "Track1";
    public const string TRACK2 = "Track2";
    public const string TRACK3 = "Track3";
    public const string TRACK4 = "Track4";
    public const string TRACK5 = "Track5";
    public const string TRACK6 = "Track6";
    public const string TRACK7 = "Track7";
    public const string TRACK8 = "Track8";
    /// <summary>
    /// Track1 is the race that Scenes.Build creates.
    /// </summary>
    public const string DEFAULT_TRACK = TRACK1;

    // PlayerPrefs keys
    public const string KEY_CURRENT_SCENE = "KEY_CURRENT_SCENE";
    /// <summary>
    /// Each key's value is its own name and is the string PlayerPrefs stores under. Changing a
    /// value leaves data saved under the old string unread.
    /// </summary>
    public const string KEY_APP_RUN_COUNT = "KEY_APP_RUN_COUNT";
    public const string KEY_APP_INSTALL = "KEY_APP_INSTALL";
    public const string KEY_CAMERA_LEVEL = "KEY_CAMERA_LEVEL";
    public const string KEY_DIFFICULTY_LEVEL = "KEY_DIFFICULTY_LEVEL";
    public const string KEY_MUSIC_LIBRARY_USE = "KEY_MUSIC_LIBRARY_USE";
    public const string KEY_LEADER_BOARD_TYPE = "KEY_LEADER_BOARD_TYPE";
    public const string KEY_GAS_SOURCE = "KEY_GAS_SOURCE";
    public const string KEY_CROWD_SOUND_STATE = "KEY_CROWD_SOUND_STATE";
    public const string KEY_CAMERA_STABILIZER_STATE = "KEY_CAMERA_STABILIZER_STATE";
    public const string KEY_SFX_VOLUME_LEVEL = "KEY_SFX_VOLUME_LEVEL";
    public const string KEY_MUSIC_VOLUME_LEVEL = "KEY_MUSIC_VOLUME_LEVEL";
    public const string KEY_STEERING_SENSITIVITY = "KEY_STEERING_SENSITIVITY";
    public const string KEY_TRACK_NAME = "KEY_TRACK_NAME";
    public const string KEY_SHOW_TUTORIAL = "KEY_SHOW_TUTORIAL";
    public const string KEY_CAREER_TOTAL = "KEY_CAREER_TOTAL";
    public const string KEY_LAST_SELECTED_CAR = "KEY_LAST_SELECTED_CAR";
    public const string KEY_LAST_SELECTED_COLOR = "KEY_LAST_SELECTED_COLOR";
    public const string KEY_LAST_SELECTED_TRACK = "KEY_LAST_SELECTED_TRACK";
    public const string KEY_UNLOCKED_TRACK = "KEY_UNLOCKED_TRACK";
    public const string KEY_BUNDLE_I = "KEY_BUNDLE_I";
    public const string KEY_BUNDLE_II = "KEY_BUNDLE_II";
    public const string KEY_DRIFT_TYPE = "KEY_DRIFT_TYPE";

    // Game modes
    public const string DRIFT_TYPE1 = "Career";
    public const string DRIFT_TYPE2 = "Practice";
    /// <summary>
    /// Career is the default mode.
    /// </summary>
    public const string DEFAULT_DRIFT_TYPE = DRIFT_TYPE1;

    // Build and store
    public const int CHEAT_VALUE = RR_BUILD_CONST.CHEAT ? 1 : 0;
    public const bool ENABLE_LVL_CHECKING = true;
    public const PlatformTarget TARGET_MARKET = PlatformTarget.GOOGLE;
    public const string RRPanelURL = "https://example.com/more-games";
    public const string DMC2_GOOGLE_URL = "https://example.com/sequel/google-play";
    public const string DMC2_AMAZON_URL = "https://example.com/sequel/amazon";
    public const string leaderboardIDCareerTotal = "leaderboard.career_total";
    public const string REVIEW_TITLE = "Enjoying the game?";
    public const string REVIEW_MSG = "Please take a moment to rate it. Thanks for your support!";
    public const int SHOW_POP_UP_AFTER = 3;

    /// <summary>True only once the full-game upgrade is owned in the store.</summary>
    public static bool IS_FULL_VERSION
    {
        get
        {
            // Asks the store plugin on every read, after looking up the product key of
            // FullGameVersionUpgrade, so a purchase counts as soon as the plugin reports it.
            return RRPlugin.RRPlugins.GetInstance().IAP.IsPurchased(
                RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.FullGameVersionUpgrade).ProductKey);
        }
    }

    /// <summary>The number of launches, kept in PlayerPrefs.</summary>
    public static int APP_RUN_COUNT
    {
        // Reads 0 when the key has never been set.
        get { return PlayerPrefs.GetInt(KEY_APP_RUN_COUNT, 0); }
        // Writes through PlayerPrefs, so APP_RUN_COUNT++ is a read followed by a separate write.
        set { PlayerPrefs.SetInt(KEY_APP_RUN_COUNT, value); }
    }

    // Menu layout
    public const string PREFAB_BASE_PATH = "Prefabs/UI/";

    /// <summary>Layouts are drawn for an 800 by 480 screen; wider screens stretch x by this.</summary>
    public static float DELTA_RATIO
    {
        // The screen aspect divided by 800/480. For example, 800 by 480 gives 1, 1280 by 720 gives
        // 1.778 / 1.667 = 1.067, and 1024 by 768 gives 0.8, so screens narrower than 5:3 shrink x.
        get { return ((float)Screen.width / Screen.height) / (800f / 480f); }
    }

    public static string GetResolutionText()
    {
        // Only the height decides: 720 or more is HD, so 1280 by 720 is HD and 800 by 480 is SD.
        return Screen.height >= 720 ? "HD" : "SD";
    }

    // Car tuning, as in carController's custom parameters
    public const int LAP_COUNT = 2;
    public const float TURN_SPEED = 0.01f;
    public const float WHEEL_GRIP = 0.2f;
    public const float DRIVE_RATIO = 3.40f;
    public const int MAX_TORQUE = 70;
    public const int SHIFT_UP_RPM = 5500;
    public const int SHIFT_DOWN_RPM = 2500;
    public const float TORQUE_MULTI_1 = 2.0f;
    public const float TORQUE_MULTI_2 = 1.0f;
    public const float TORQUE_ADD_1 = 1.0f;
    public const float AUTO_UPDATE_INTERVAL = 0.1f;
    public const float INPUT_SMOOTH_FACTOR = 10.0f;
    public const float CAR_MAX_POSSIBLE_SPEED = 200.0f;
    public const float MAX_SUSPENSION_SIDE_CONTROLLER = 4.0f;
    public const float MAX_SUSPENSION_SIDE_TILT = 6.0f;
    public const float STIFFNESS_SIDE_CONTROLLER = 0.3f;
    public const float STIFFNESS_SIDE_TILT = 0.2f;
    public const string ENGINE_SOUND = "EngineSound";

    // Scoring, as in carController's cut-offs
    public const float SPEED_MIN = 50.0f;
    public const float ANGLE_MIN = 15.0f;
    public const float COMBO_DELAY = 1.0f;
    public const float DISPLAY_DELAY = 2.0f;
    public const int COMBO_SOUND_THES = 1000;
    /// <summary>
    /// Because this is a constant, any branch on it is fixed when the code is compiled.
    /// </summary>
    public const bool LOSE_POINT_RB_HIT = false;
}
