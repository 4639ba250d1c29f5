/// <summary>Pop-up body texts.</summary>
public class PopUpBodyText
{
    /// <summary>
    /// PopUpManager.Show puts the body text on the BODY text unchanged, so these strings appear
    /// exactly as written.
    /// </summary>
    public const string ExitApp = "This will leave the game and open an external page. Continue?";
    public const string ExitGame = "Do you really want to quit the game?";
    public const string InAppBundleEndurance = "Bundle I unlocked: two new cars and a new track are ready to drive!";
    public const string InAppBundleUnlimited = "Bundle II unlocked: two new cars and two new tracks are ready to drive!";
    /// <summary>
    /// Practice is the value of CONST.DRIFT_TYPE2.
    /// </summary>
    public const string InAppUpgrade = "Thank you for upgrading! Practice mode and every car and track are now yours.";
}
