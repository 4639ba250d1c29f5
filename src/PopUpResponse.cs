/// <summary>The answer a pop-up sends to its caller.</summary>
public enum PopUpResponse
{
    Yes,
    No,
    Ok
}
