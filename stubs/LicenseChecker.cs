// Stand-in for the licence-server check. The server always refuses; the refusal is shown as a
// native alert through the Etcetera stand-in. Nothing passes it.
using UnityEngine;

public class LicenseChecker
{
    public static void StartChecking()
    {
        Debug.Log("License check: refused");
        Prime31.EtceteraAndroid.showAlert("License", "This copy is not licensed. Quit?", "Yes");
    }
}
