/*
 * Drives races on the default track. Tests cover level setup, where named markers become laps,
 * checkpoints, trigger layers and physics props, plus the countdown, driving, drift scoring, lap
 * counting, recovery after a wrong way, leaving the track, falls and flips, pausing and the
 * replay. StartRace must run first: it fills the car and game fields that Place, Visit and Slide
 * use. Those helpers set the car's transform and velocity directly, so a test can reach a marker
 * or fake a slide without steering there.
 */
using Assets.Scripts.UI.Screens;
using UnityEngine;
using Xunit;

public class RaceTests : Game
{
    /// <summary>
    /// Null until StartRace runs; every helper below dereferences them.
    /// </summary>
    private carController car;
    private GameController game;

    /// <summary>
    /// At 2.9 seconds the game is still counting down and by 3.1 it is running, so the default
    /// starts with the race under way.
    /// </summary>
    private void StartRace(float seconds = 3.1f)
    {
        Load(CONST.DEFAULT_TRACK, seconds);
        car = Find<carController>();
        game = GameController.GetInstance();
    }

    private static string Text(string name)
    {
        return Named(name).GetComponent<SpriteText>().Text;
    }

    private void Place(Vector3 position, float heading = 0f)
    {
        // Velocity is zeroed so the car does not carry earlier motion into its new spot; heading
        // is the yaw in degrees.
        car.transform.position = position;
        car.transform.eulerAngles = new Vector3(0, heading, 0);
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    /// <summary>Drops the car into a marker's object for a frame, then clear of everything.</summary>
    private void Visit(params string[] names)
    {
        foreach (string name in names)
        {
            Place(Named(name).transform.position);
            Runtime.Step();
            // The point (-100, 0, -100) is clear of every marker, and tests also use it as
            // off-track ground. Leaving between visits makes the next visit a fresh entry, even
            // into the same marker.
            Place(new Vector3(-100, 0, -100));
            Runtime.Step();
        }
    }

    /// <summary>Holds the car in place with a set velocity, as a slide.</summary>
    private void Slide(Vector3 position, Vector3 velocity, float seconds)
    {
        // Runs until the summed frame times reach seconds. With a 0.02 second frame, one second is
        // about 50 frames. The position is reset each frame, so the velocity reads as a slide
        // without moving the car.
        for (float t = 0; t < seconds; t += Runtime.FrameTime)
        {
            car.transform.position = position;
            car.GetComponent<Rigidbody>().velocity = velocity;
            Runtime.Step();
        }
    }

    [Fact]
    public void LevelSetupTurnsMarkersIntoTheTrack()
    {
        StartRace(0.1f);
        // Lap markers are kept in name order and replay cameras start disabled with the replayCam
        // tag. The first checkpoint becomes lapGo. Checkpoints, zones, ditches and stop-fall
        // markers land on layers 12, 13, 18 and 19. Prop masses go by kind, and the start_position
        // object is gone once the car sits at "start".
        Assert.Equal(new[] { "lap_01", "lap_02" }, new[] { ((GameObject)game.LapPointList[0]).name, ((GameObject)game.LapPointList[1]).name });
        Assert.Equal(2, game.ReplayPointList.Count);
        Assert.Single(game.IntroPointList);
        Assert.False(Named("replay_01").GetComponent<Camera>().enabled);
        Assert.Equal("replayCam", Named("replay_01").tag);
        Assert.Equal(Named("cp_01"), game.lapGo);
        Assert.True(Named("cp_02").GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(12, Named("cp_02").layer);
        Assert.True(Named("zone_01").GetComponent<MeshCollider>().isTrigger);
        Assert.Equal(13, Named("zone_01").layer);
        Assert.True(Named("ditch_01").GetComponent<MeshCollider>().isTrigger);
        Assert.Equal(18, Named("ditch_01").layer);
        Assert.Equal(19, Named("stopfall_01").layer);
        Assert.Equal("collision", Named("wall_01").tag);
        Assert.Equal(1f, Named("cone_01").GetComponent<Rigidbody>().mass);
        Assert.Equal(5f, Named("crate_01").GetComponent<Rigidbody>().mass);
        Assert.Equal(100f, Named("barrel_01").GetComponent<Rigidbody>().mass);
        Assert.Null(Named("start_position"));
        Assert.Equal(Named("start").transform.position, car.transform.position);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void CheckpointLinksCloseTheLoop()
    {
        StartRace(0.1f);
        CheckPoint last = Named("cp_04").GetComponent<CheckPoint>();
        CheckPoint first = Named("cp_01").GetComponent<CheckPoint>();
        // The checkpoints form a loop, with the last pointing back to the first. The last one's
        // direction is the normalised step from it to the first, compared on x and z only.
        Assert.Same(first, last.nextCheckPoint);
        Assert.Same(Named("cp_02").GetComponent<CheckPoint>(), first.nextCheckPoint);
        Vector3 expected = (first.transform.position - last.transform.position).normalized;
        Assert.Equal(expected.x, last.trackDirection.x, 4);
        Assert.Equal(expected.z, last.trackDirection.z, 4);
    }

    [Fact]
    public void OneCheckpointStillMarksTheLap()
    {
        // Builds a minimal scene by hand: one checkpoint under "environment" with a
        // checkpoint_trigger child, and a GameController.
        Runtime.SceneBuilder = name =>
        {
            GameObject cp = new GameObject("cp_only");
            cp.transform.parent = new GameObject("environment").transform;
            new GameObject("checkpoint_trigger").transform.parent = cp.transform;
            new GameObject("GameController").AddComponent<GameController>();
            return true;
        };
        Runtime.LoadScene("one checkpoint");
        Assert.Equal(Named("cp_only"), GameController.GetInstance().lapGo);
        Assert.Equal(0, Logged("Found no checkpoints"));
    }

    [Fact]
    public void CountdownThenTheRaceStarts()
    {
        StartRace(2.9f);
        Assert.Equal(GameState.GameCountDown, game.GameCurrentState);
        Runtime.Run(0.2f);
        Assert.Equal(GameState.GameRunning, game.GameCurrentState);
        // Once running, the skid sound plays and the idle sound stops.
        Assert.True(Named("skidSound").GetComponent<AudioSource>().isPlaying);
        Assert.False(Named("idle_sound").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void GasAndSteeringDriveTheCar()
    {
        StartRace();
        AudioSource engine = car.GetComponent<AudioSource>();
        Assert.Equal(CONST.ENGINE_SOUND, engine.clip.name);
        Assert.True(engine.isPlaying);
        Player.Execute("down W");
        Runtime.Run(3f);
        // Heading 0 drives along +z, so holding W for 3 seconds moves the car past z = 10.
        Assert.True(car.MySpeed > 5f);
        Assert.True(car.transform.position.z > 10f);
        // The speedometer shows about twice MySpeed; the comparer accepts a difference below 6.
        Assert.Equal(((int)car.MySpeed * 2).ToString(), Text("SPEEDO"), (a, b) => System.Math.Abs(int.Parse(a) - int.Parse(b)) < 6);
        Player.Execute("down D");
        Runtime.Run(1f);
        Assert.True(car.horizontal > 0.9f);
        // Holding D pushes horizontal near 1 and turns the heading right, to between 5 and 90
        // degrees.
        Assert.InRange(car.transform.eulerAngles.y, 5f, 90f);
        Player.Execute("up W");
        float speed = car.MySpeed;
        Runtime.Run(1f);
        Assert.True(car.MySpeed < speed);
    }

    [Fact]
    public void DriftingScoresAndHittingAWallLosesThePoints()
    {
        StartRace();
        Player.Execute("down W");
        Player.Execute("down D");
        Runtime.Run(12f);
        Assert.True(car.GetComponent<Recorder>().FrameCount > 0);
        // During the drift the current score is positive while the total is still 0, so points are
        // banked only when the drift ends.
        Assert.True(int.Parse(Text("CURRENT_SCORE")) > 0);
        Assert.Equal(0, game.TotalScore);
        string combo = Text("MESSAGE");
        Assert.Contains(combo, new[] { "speed_bonus", "style_bonus", "bonus_zone" });
        Assert.StartsWith("x", Text("DRIFT"));

        // Touching a crate leaves the combo message alone; touching a wall shows PointsLost.
        car.transform.position = Named("crate_01").transform.position;
        Runtime.Step();
        Assert.Equal(combo, Text("MESSAGE"));
        car.transform.position = Named("wall_01").transform.position;
        Runtime.Step();
        Assert.Equal(HUDMessages.PointsLost, Text("MESSAGE"));
    }

    [Fact]
    public void TheComboTakesTheLargestBonus()
    {
        StartRace();
        // Starts 10 units left of the zone and slides through it along +x.
        Vector3 zone = Named("zone_01").transform.position + new Vector3(-10, 0, 0);
        Slide(zone, new Vector3(15, 0, 0), 3f);
        Assert.Equal("bonus_zone", Text("MESSAGE"));
        Slide(zone, Vector3.zero, 1.5f);
        // Stopping ends the combo: the message becomes Combo and the points reach the total, which
        // the SCORE text shows.
        Assert.Equal(HUDMessages.Combo, Text("MESSAGE"));
        Assert.True(game.TotalScore > 0);
        Assert.Equal(Text("SCORE"), game.TotalScore.ToString());

        // A short stop off the track separates the next slide from the last one.
        Slide(new Vector3(-100, 0, -100), Vector3.zero, 0.1f);
        Slide(zone, new Vector3(60, 0, 0), 3f);
        // At 60 units per second the speed bonus wins over the zone, and the multiplier reads x7.
        Assert.Equal("speed_bonus", Text("MESSAGE"));
        Assert.Equal("x7 MULTIPLIER", Text("DRIFT"));
    }

    [Fact]
    public void APlainDriftCountsOnceAtItsEndAndNotAgain()
    {
        StartRace();
        Slide(Vector3.zero, new Vector3(12, 0, 0), 1f);
        int points = int.Parse(Text("CURRENT_SCORE"));
        Slide(Vector3.zero, Vector3.zero, 2f);
        // Two seconds of stillness bank exactly the drift's points. The second, identical slide
        // shows the same current score.
        Assert.Equal(points, game.TotalScore);
        Slide(Vector3.zero, new Vector3(12, 0, 0), 1f);
        Assert.Equal(points.ToString(), Text("CURRENT_SCORE"));
        Slide(Vector3.zero, Vector3.zero, 2f);
        // Finishing the race banks the second drift once, so the total is two drifts and not
        // three.
        Visit("lap_01", "lap_02", "lap_01", "lap_02", "lap_01");
        Assert.Equal(GameState.GameFinished, game.GameCurrentState);
        Assert.Equal(2 * points, game.TotalScore);
    }

    [Fact]
    public void ACareerRaceEndsAfterItsLaps()
    {
        StartRace();
        Assert.Equal("1/" + CONST.LAP_COUNT, Text("LAP_COUNT"));
        Player.Execute("down W");
        Player.Execute("down D");
        Runtime.Run(30f);
        Assert.Equal("2/" + CONST.LAP_COUNT, Text("LAP_COUNT"));
        Assert.Equal(GameState.GameRunning, game.GameCurrentState);
        // Steps at most 1000 frames, so a race that never finishes fails the next assert instead
        // of hanging.
        for (int frame = 0; frame < 1000 && game.GameCurrentState == GameState.GameRunning; frame++)
            Runtime.Step();
        Assert.Equal(GameState.GameFinished, game.GameCurrentState);
        Assert.Equal(CONST.LAP_COUNT + "/" + CONST.LAP_COUNT, Text("LAP_COUNT"));
        Runtime.Run(3f);
        // Three seconds after the finish the skid sound object has been removed.
        Assert.Null(Named("skidSound"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void LapPointsCountOnlyInOrder()
    {
        StartRace();
        // Starting with lap_02 and entering lap_01 twice still leaves lap 1. Only lap_02 followed
        // by lap_01 advances the count to 2.
        Visit("lap_02", "lap_01", "lap_01");
        Assert.Equal("1/" + CONST.LAP_COUNT, Text("LAP_COUNT"));
        Visit("lap_02", "lap_01");
        Assert.Equal("2/" + CONST.LAP_COUNT, Text("LAP_COUNT"));
    }

    [Fact]
    public void PracticeCountsLapsWithoutEnd()
    {
        // Set before the race loads so it starts in practice. The counter reads "LAP n", and each
        // in-order lap_01 adds one: four here, with the race still running.
        PlayerPrefs.SetString(CONST.KEY_DRIFT_TYPE, CONST.DRIFT_TYPE2);
        StartRace();
        Assert.Equal("LAP 0", Text("LAP_COUNT"));
        Visit("lap_01", "lap_02", "lap_01", "lap_02", "lap_01", "lap_02", "lap_01");
        Assert.Equal("LAP 4", Text("LAP_COUNT"));
        Assert.Equal(GameState.GameRunning, game.GameCurrentState);
    }

    [Fact]
    public void WrongWayOffTrackFallsAndFlipsAreHandled()
    {
        StartRace();
        // Heading 225 at the first checkpoint faces against the track, and WrongWay appears within
        // 2 seconds. Moving off the track at 45 degrees clears the message.
        Place(Named("cp_01").transform.position, 225f);
        Runtime.Run(2f);
        Assert.Equal(HUDMessages.WrongWay, Text("MESSAGE"));
        Place(new Vector3(-100, 0, -100), 45f);
        Runtime.Run(2f);
        Assert.Equal(string.Empty, Text("MESSAGE"));

        Place(Named("ditch_01").transform.position);
        Runtime.Step();
        Assert.Equal(HUDMessages.OffTrack, Text("MESSAGE"));

        // Driving off here at 15 units per second puts the car back at spawn_01 with zero
        // velocity.
        Place(new Vector3(-45, 0, 100), 270f);
        car.GetComponent<Rigidbody>().velocity = new Vector3(-15, 0, 0);
        Runtime.Run(1f);
        Assert.Equal(Named("spawn_01").transform.position, car.transform.position);
        Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);

        Place(new Vector3(160, 0, 90));
        // Rolled onto its roof, the car stays put for 4 seconds and is back at spawn_02 by 5.5, so
        // the flip reset comes between the two.
        car.transform.eulerAngles = new Vector3(0, 0, 180);
        Runtime.Run(4f);
        Assert.Equal(160f, car.transform.position.x, 1);
        Runtime.Run(1.5f);
        Assert.Equal(Named("spawn_02").transform.position, car.transform.position);
    }

    [Fact]
    public void TheBackKeyPausesAndResumes()
    {
        StartRace();
        // Escape pauses the game: time scale 0 and engine volume 0. A release and a second press
        // resume it, with time scale 1 and volume 0.8.
        Player.Execute("down Escape");
        Assert.Equal(GameState.GamePaused, game.GameCurrentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, car.GetComponent<AudioSource>().volume);
        Player.Execute("up Escape");
        Player.Execute("down Escape");
        Assert.Equal(GameState.GameRunning, game.GameCurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.8f, car.GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void TheReplayPlaysTheDriftsFromTheNearestCamera()
    {
        StartRace();
        Player.Execute("down W");
        Player.Execute("down D");
        // Ten seconds of driving give the recorder drifts to replay before the laps are visited to
        // finish.
        Runtime.Run(10f);
        Player.Execute("up W");
        Player.Execute("up D");
        Visit("lap_01", "lap_02", "lap_01", "lap_02", "lap_01");
        Assert.Equal(GameState.GameFinished, game.GameCurrentState);
        Runtime.Run(3.1f);
        Assert.Equal(GameState.GameReplay, game.GameCurrentState);
        // The replay starts about 3 seconds after the finish, with the engine pitch at 0.5 and the
        // car moving along the recording.
        Assert.Equal(0.5f, car.GetComponent<AudioSource>().pitch);
        Vector3 before = car.transform.position;
        Runtime.Run(0.5f);
        Assert.NotEqual(before, car.transform.position);

        Assert.False(Named("Main Camera").GetComponent<Camera>().enabled);
        // Only the replay camera nearest the car by squared distance is on, and the main camera is
        // off.
        GameObject nearest = (car.transform.position - Named("replay_01").transform.position).sqrMagnitude
            < (car.transform.position - Named("replay_02").transform.position).sqrMagnitude ? Named("replay_01") : Named("replay_02");
        foreach (GameObject cam in GameObject.FindGameObjectsWithTag("replayCam"))
            Assert.Equal(cam == nearest, cam.GetComponent<Camera>().enabled);
        Assert.Empty(Runtime.Errors);
    }
}
