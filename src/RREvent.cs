/// <summary>An event sent with a game message; type names what happened.</summary>
public class RREvent
{
    public string type;

    public RREvent(string type)
    {
        this.type = type;
    }
}
