/// <summary>Texts the car shows on the HUD.</summary>
public class HUDMessages
{
    public const string Combo = "COMBO!";
    public const string PointsLost = "POINTS LOST";
    public const string WrongWay = "WRONG WAY";
    public const string OffTrack = "OFF TRACK";
}
