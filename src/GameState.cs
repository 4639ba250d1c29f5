/// <summary>The phases of a race.</summary>
public enum GameState
{
    GameCountDown,
    GameRunning,
    GamePaused,
    GameFinished,
    GameReplay
}
