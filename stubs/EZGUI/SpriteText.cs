// Stand-in for the EZ GUI SpriteText: a text label.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public string text = string.Empty;

    public string Text
    {
        get { return text; }
        set { text = value ?? string.Empty; }
    }
}
