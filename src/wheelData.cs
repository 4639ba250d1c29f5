/// <summary>Per-wheel ground contact data.</summary>
public class wheelData
{
}
