/// <summary>A HUD message and how it is shown.</summary>
public class MessagePack
{
    public MessageKey msgKey;
    public string msgToShow;
    public MessagePriority msgPriority;
    public float msgDisplayTime;
    public bool msgAutoUpdate;
    public bool msgAutoClear;
}
