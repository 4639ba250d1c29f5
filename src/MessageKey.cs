/// <summary>The kind of a HUD message, which decides how it updates the score texts.</summary>
public enum MessageKey
{
    BONUS,
    COMBO,
    POINT_LOST,
    OFF_TRACK,
    WRONG_WAY
}
