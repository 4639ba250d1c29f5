// Stand-in for the EZ GUI UIManager: the input lock, and taps sent by the start program. A tap
// reaches a button only while input is unlocked and the button is active and not hidden.
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager current;
    private bool locked;

    public static UIManager instance
    {
        get
        {
            if (current == null)
                current = new GameObject("UIManager").AddComponent<UIManager>();
            return current;
        }
    }

    public bool IsInputLocked { get { return locked; } }

    public void LockInput()
    {
        locked = true;
    }

    public void UnlockInput()
    {
        locked = false;
    }

    /// <summary>Taps the named button; answers whether a button took the tap.</summary>
    public bool Tap(string buttonName)
    {
        if (locked)
            return false;
        foreach (UIButton button in FindObjectsOfType<UIButton>())
        {
            if (button.name != buttonName || button.IsHidden())
                continue;
            if (button.scriptWithMethodToInvoke && !string.IsNullOrEmpty(button.methodToInvoke))
                button.scriptWithMethodToInvoke.Invoke(button.methodToInvoke, 0f);
            return true;
        }
        return false;
    }
}
