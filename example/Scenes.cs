/*
 * Builds scenes in code for the player. Build maps a scene name to a builder that creates the game
 * objects, names, tags and components the game scripts look for, and returns false for any other
 * name. The boot, main menu and race builders first make sure one RRInput exists. The race builder
 * lays out a track from named marker objects under one environment root, then adds the camera and
 * the car with its parts. Last comes the object carrying HUDController and GameController, whose
 * Awake runs level setup on what is already there.
 */
using UnityEngine;

/// <summary>
/// Stands in for the editor's scenes: creates only the objects, names, tags and components that
/// the scripts look up. Knows the boot scene, the main menu, one race and the UI fades.
/// </summary>
public static class Scenes
{
    public const string BOOT = "Boot";
    public const string FADES = "Fades";

    /// <summary>
    /// Case labels must be constants, so through CONST.DEFAULT_TRACK the only race scene built is
    /// Track1; every other track name returns false.
    /// </summary>
    public static bool Build(string name)
    {
        switch (name)
        {
            case BOOT: BuildBoot(); return true;
            case CONST.MAIN_MENU: BuildMainMenu(); return true;
            case CONST.DEFAULT_TRACK: BuildRace(); return true;
            case FADES: BuildFades(); return true;
            default: return false;
        }
    }

    private static void EnsureInput()
    {
        // RRInput keeps itself across scene loads, so only the first build creates it and later
        // scenes reuse it; Unity's bool test is false for null or destroyed.
        if (!RRInput.Instance)
            new GameObject("RRInput").AddComponent<RRInput>();
    }

    private static void BuildBoot()
    {
        EnsureInput();
        new GameObject("UnlockManager").AddComponent<UnlockManager>();
        new GameObject("DummyLoader").AddComponent<DummyLoader>();
    }

    private static void BuildMainMenu()
    {
        EnsureInput();
        MainMenuController menu = new GameObject("MainMenuController").AddComponent<MainMenuController>();
        // The button is pointed at the menu component and the method name OnLeaderBoard, the same
        // two fields PopUpManager.Wire sets.
        UIButton leaderboard = new GameObject("UI_BUTTON_LEADERBOARD").AddComponent<UIButton>();
        leaderboard.scriptWithMethodToInvoke = menu;
        leaderboard.methodToInvoke = "OnLeaderBoard";
    }

    /// <summary>The UI fade components: a button fading in, one fading out, a two-canvas slideshow.</summary>
    private static void BuildFades()
    {
        // No RRInput is made here. Both fade buttons get non-white colours, so Screen prints their
        // colour, and also their alpha once it drops below 0.999.
        UIButton fadeIn = new GameObject("FADE_IN").AddComponent<UIButton>();
        fadeIn.color = new Color(1, 0.5f, 0, 1);
        fadeIn.gameObject.AddComponent<FadeIn>();
        UIButton fadeOut = new GameObject("FADE_OUT").AddComponent<UIButton>();
        fadeOut.color = new Color(0, 0.5f, 1, 1);
        fadeOut.gameObject.AddComponent<FadeOut>();
        // The two canvases appear in Screen as texture lines SLIDE_1 and SLIDE_2, each with its
        // texture name and alpha.
        CrossFading slideshow = new GameObject("Slideshow").AddComponent<CrossFading>();
        slideshow.imageCanvus1 = new GameObject("SLIDE_1").AddComponent<GUITexture>();
        slideshow.imageCanvus2 = new GameObject("SLIDE_2").AddComponent<GUITexture>();
        slideshow.imagePathPrefix = "Slideshow/";
        slideshow.imageNamePrefix = "image";
    }

    /// <summary>
    /// Creates a named object under parent and, when marker is not null, a child named marker whose
    /// name is all it carries. It returns the object so callers can rotate it or add components.
    /// </summary>
    private static GameObject Make(string name, Transform parent, Vector3 position, Vector3 scale, string marker)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        // The position is set after parenting and is in world space, while the scale is local.
        go.transform.position = position;
        go.transform.localScale = scale;
        if (marker != null)
            new GameObject(marker).transform.parent = go.transform;
        return go;
    }

    /// <summary>
    /// A race on the loop the car drives clockwise (seen from above) when it holds gas and right
    /// steering from the start at the origin facing +z: gates on its west, north, east and south.
    /// Beyond the west wall, where the loop driven with left steering leaves the track, the ground
    /// falls away (the stopfall volume).
    /// </summary>
    private static void BuildRace()
    {
        EnsureInput();
        // All track pieces hang under one root at the origin, so their world and local positions
        // match.
        Transform env = new GameObject("environment").transform;
        // northGate is 60 wide in x and 2 deep in z, for gates crossed while driving along z on
        // the west or east side. eastGate is the same shape turned, for gates crossed along x on
        // the north or south side.
        Vector3 northGate = new Vector3(60, 10, 2), eastGate = new Vector3(2, 10, 60);
        Make("start", env, Vector3.zero, Vector3.one, "start_position");
        // The gates sit at x 30 on the west side, z 145 on the north, x 170 on the east and z 30
        // on the south.
        Make("lap_01", env, new Vector3(30, 0, 90), northGate, "status_trigger");
        Make("lap_02", env, new Vector3(170, 0, 100), northGate, "status_trigger");
        // Driving north on the west side, the car meets cp_01 at z 85 before lap_01 at z 90.
        // Driving south on the east side, it meets lap_02 at z 100 before cp_03 at z 95.
        Make("cp_01", env, new Vector3(30, 0, 85), northGate, "checkpoint_trigger");
        Make("cp_02", env, new Vector3(100, 0, 145), eastGate, "checkpoint_trigger");
        Make("cp_03", env, new Vector3(170, 0, 95), northGate, "checkpoint_trigger");
        Make("cp_04", env, new Vector3(100, 0, 30), eastGate, "checkpoint_trigger");
        Make("spawn_01", env, Vector3.zero, Vector3.one, "spawn_location");
        // Turned 180 degrees about y, so a car reset here faces -z (south), the clockwise
        // direction on the east side; spawn_01 at the start faces +z. ResetToNearestSpawnPoint
        // chooses between these two.
        Make("spawn_02", env, new Vector3(170, 0, 95), Vector3.one, "spawn_location").transform.eulerAngles = new Vector3(0, 180, 0);
        Make("intro_01", env, new Vector3(0, 10, -20), Vector3.one, "preview_camera");
        Make("replay_01", env, new Vector3(-20, 8, 90), Vector3.one, "replay_camera");
        Make("replay_02", env, new Vector3(220, 8, 90), Vector3.one, "replay_camera");
        // zone_01 surrounds cp_02 on the north side, and ditch_01 covers the middle of the loop
        // around (105, 93).
        Make("zone_01", env, new Vector3(100, 0, 150), new Vector3(40, 10, 40), "zone_trigger");
        Make("ditch_01", env, new Vector3(105, 0, 93), new Vector3(40, 10, 40), "ditch_trigger");
        // stopfall_01 spans x -70 to -50 and z -10 to 190, just beyond wall_01 at x -40, which has
        // the same z span.
        Make("stopfall_01", env, new Vector3(-60, 0, 90), new Vector3(20, 10, 200), "stopfall_trigger");
        Make("wall_01", env, new Vector3(-40, 0, 90), new Vector3(2, 10, 200), "box_collider");
        Make("rock_01", env, new Vector3(240, 0, 90), new Vector3(4, 4, 4), "mesh_collider");
        Make("barrier_01", env, new Vector3(100, 0, -40), new Vector3(40, 4, 2), "switch_collider");
        // Three loose objects of rising weight sit at x -20, between the west gates and the wall.
        Make("cone_01", env, new Vector3(-20, 0, 40), Vector3.one, "rigidbody_light");
        Make("crate_01", env, new Vector3(-20, 0, 60), Vector3.one, "rigidbody_medium");
        Make("barrel_01", env, new Vector3(-20, 0, 80), Vector3.one, "rigidbody_heavy");

        GameObject camera = new GameObject("Main Camera");
        // Camera.main looks for the MainCamera tag. The camera starts 10 behind and 5 above the
        // car at the start.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 5, -10);
        camera.AddComponent<Camera>();

        GameObject car = new GameObject("car");
        car.tag = "player";
        // The car is scaled 4 long along z, the direction it faces at the start.
        car.transform.localScale = new Vector3(2, 2, 4);
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = 100f;
        body.angularDrag = 3f;
        car.AddComponent<BoxCollider>();
        car.AddComponent<AudioSource>();
        car.AddComponent<Recorder>();
        // The children are made before carController is added, because Unity runs Awake inside
        // AddComponent, so they already exist when it runs.
        Make("car_body", car.transform, Vector3.zero, Vector3.one, null);
        Make("skidSound", car.transform, Vector3.zero, Vector3.one, null).AddComponent<AudioSource>();
        Make("blowoff_valve", car.transform, Vector3.zero, Vector3.one, null).AddComponent<AudioSource>();
        Make("idle_sound", car.transform, Vector3.zero, Vector3.one, null).AddComponent<AudioSource>();
        Make("tireSmoke", car.transform, Vector3.zero, Vector3.one, null).AddComponent<ParticleEmitter>();
        // Make sets world positions, so with the car unrotated at the origin the wheel objects
        // land 1 to each side and 1.5 ahead or behind.
        Make("wheel_FL_mesh", car.transform, new Vector3(-1, 0, 1.5f), Vector3.one, null);
        Make("wheel_FR_mesh", car.transform, new Vector3(1, 0, 1.5f), Vector3.one, null);
        Make("wheel_RL_mesh", car.transform, new Vector3(-1, 0, -1.5f), Vector3.one, null);
        Make("wheel_RR_mesh", car.transform, new Vector3(1, 0, -1.5f), Vector3.one, null);
        car.AddComponent<carController>();

        // Added last, after the track and the car, because GameController.Awake runs LevelParser
        // setup on this scene at once; HUDController's Awake, which loads the HUD, runs first.
        GameObject game = new GameObject("GameController");
        game.AddComponent<Assets.Scripts.UI.Screens.HUDController>();
        game.AddComponent<GameController>();
    }
}
