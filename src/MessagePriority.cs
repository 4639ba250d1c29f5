/// <summary>A new HUD message replaces the shown one only at the same or a higher priority.</summary>
public enum MessagePriority
{
    Priority1 = 1,
    Priority2,
    Priority3,
    Priority4,
    Priority5,
    Priority6
}
