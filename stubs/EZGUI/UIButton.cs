// Stand-in for the EZ GUI UIButton: a tappable control with a colour that invokes
// methodToInvoke on scriptWithMethodToInvoke when UIManager passes it a tap.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color color = Color.white;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = string.Empty;
    private bool hidden;

    public void SetColor(Color c)
    {
        color = c;
    }

    public void Hide(bool tf)
    {
        hidden = tf;
    }

    public bool IsHidden()
    {
        return hidden;
    }
}
