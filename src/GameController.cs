/*
 * Controls one race from setup to replay. Awake registers the instance and runs LevelParser setup
 * on the loaded level; the point lists are filled through the Add methods. The car must then be
 * handed in with SetPlayer, because the countdown, pause, end and replay all send messages to it.
 * The state moves from countdown to running after three seconds, between running and paused on the
 * back key, to finished on OnGameEnd, and to replay three seconds after that.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a race: sets the level up from its markers, counts down, starts the race, pauses and
/// resumes it on the device back key, ends it when the car sends OnGameEnd, then shows the replay.
/// </summary>
public class GameController : MonoBehaviour
{
    private const float COUNTDOWN_TIME = 3f;
    private const float REPLAY_DELAY = 3f;

    /// <summary>
    /// Set by each Awake, so the latest controller wins. Nothing resets it when the object is
    /// destroyed, which is why Player tests it with Unity's bool check.
    /// </summary>
    private static GameController instance;

    public ArrayList IntroPointList = new ArrayList();
    public ArrayList ReplayPointList = new ArrayList();
    public ArrayList LapPointList = new ArrayList();
    /// <summary>
    /// Read only by ResetToNearestSpawnPoint.
    /// </summary>
    private readonly ArrayList spawnPointList = new ArrayList();
    public GameObject lapGo;
    public GameObject PlayerStartGO;
    public GameState GameCurrentState = GameState.GameCountDown;
    public int TotalScore;

    private carController player;
    private GameState stateBeforePause;
    private GameEvent endEvent;

    public static GameController GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        LevelParser parser = gameObject.AddComponent<LevelParser>();
        // setupLevel runs before setupCheckpoints, with the scene name as Unity reports it.
        parser.setupLevel(this, Application.loadedLevelName);
        parser.setupCheckpoints();
    }

    void OnEnable()
    {
        // Bound only if an RRInput exists when this enables; in the race scene, Scenes creates it
        // first.
        if (RRInput.Instance)
            RRInput.Instance.BindDeviceBackEvent(OnDeviceBack);
    }

    void OnDisable()
    {
        // RRInput survives scene loads and would otherwise keep calling a destroyed controller.
        if (RRInput.Instance)
            RRInput.Instance.UnbindDeviceBackEvent(OnDeviceBack);
    }

    void Start()
    {
        GameCurrentState = GameState.GameCountDown;
        // Invoke counts in scaled game time, and StartRace needs player set through SetPlayer
        // before these 3 seconds run out.
        Invoke("StartRace", COUNTDOWN_TIME);
    }

    void StartRace()
    {
        GameCurrentState = GameState.GameRunning;
        player.SendMessage("OnGameStart", new GameEvent(GameEvent.GAME_START));
    }

    public void AddReplayPoint(GameObject point) { ReplayPointList.Add(point); }
    public void AddIntroPoint(GameObject point) { IntroPointList.Add(point); }
    public void AddSpawnPoint(GameObject point) { spawnPointList.Add(point); }
    public void AddLapPoint(GameObject point) { LapPointList.Add(point); }

    /// <summary>Takes the player's car and places it at the level's start.</summary>
    public void SetPlayer(carController car, Transform carTransform)
    {
        player = car;
        // With no start marker, the car keeps its own position and rotation.
        if (PlayerStartGO != null)
        {
            carTransform.position = PlayerStartGO.transform.position;
            carTransform.rotation = PlayerStartGO.transform.rotation;
        }
    }

    /// <summary>Moves the car, stopped, to the spawn point nearest to it.</summary>
    public void ResetToNearestSpawnPoint()
    {
        GameObject nearest = null;
        float best = Mathf.Infinity;
        // Squared distances keep the same order without a square root. For example, a car at (160,
        // 0, 100) is 35600 from spawn_01 at the origin and 125 from spawn_02 at (170, 0, 95), so
        // spawn_02 wins; on a tie the first one listed stays.
        foreach (GameObject spawn in spawnPointList)
        {
            float distance = (spawn.transform.position - player.transform.position).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                nearest = spawn;
            }
        }
        // With no spawn points, the car is left where it is.
        if (nearest == null)
            return;
        player.transform.position = nearest.transform.position;
        player.transform.rotation = nearest.transform.rotation;
        Rigidbody body = player.GetComponent<Rigidbody>();
        // Both velocities are cleared so the car restarts from rest at the spawn point.
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }

    /// <summary>Sent by the car after its last lap: scoring stops and the replay follows.</summary>
    void OnGameEnd(GameEvent evt)
    {
        // Ignored unless running, so a second end message, or one sent while paused, changes
        // nothing.
        if (GameCurrentState != GameState.GameRunning)
            return;
        GameCurrentState = GameState.GameFinished;
        endEvent = evt;
        player.SendMessage("Cleanup");
        // Cleanup is sent now; 3 seconds later the stored event goes back to the car and the
        // replay starts.
        Invoke("StartReplay", REPLAY_DELAY);
    }

    void StartReplay()
    {
        // In this order, the car gets the end event, the state becomes replay, the car is told it
        // is replaying, its Recorder plays back, and the replay camera is added to this object.
        player.SendMessage("OnGameEnd", endEvent);
        GameCurrentState = GameState.GameReplay;
        player.OnReplay();
        player.GetComponent<Recorder>().startPlayback();
        gameObject.AddComponent<ReplayCameraController>();
    }

    void OnDeviceBack(ref eInputEvent evt)
    {
        // An earlier handler has already used this back press.
        if (evt.isDirty)
            return;
        // During countdown, finish or replay the press is neither used nor marked, so later
        // handlers still get it.
        if (GameCurrentState == GameState.GameRunning)
        {
            // Marking the event dirty keeps later back handlers from acting on the same press.
            evt.isDirty = true;
            // Only reached while running, so resuming always returns to GameRunning.
            stateBeforePause = GameCurrentState;
            GameCurrentState = GameState.GamePaused;
            player.SendMessage("OnGamePause", new GameEvent(GameEvent.GAME_PAUSE));
        }
        else if (GameCurrentState == GameState.GamePaused)
        {
            evt.isDirty = true;
            GameCurrentState = stateBeforePause;
            player.SendMessage("OnGameResume", new GameEvent(GameEvent.GAME_RESUME));
        }
    }
}
