/// <summary>What a navigation item does when it gains focus or is selected.</summary>
public enum NavigationAction
{
    None,
    HighLightItem
}
