/// <summary>Race events sent between the GameController and the car.</summary>
public class GameEvent : RREvent
{
    public const string GAME_START = "GameStart";
    public const string GAME_PAUSE = "GamePause";
    public const string GAME_RESUME = "GameResume";
    public const string GAME_FINISHED = "GameFinished";

    public GameEvent(string type) : base(type)
    {
    }
}
