using UnityEngine;

public class GameUtil
{
    /// <summary>
    /// Depth-first search of the children of parent (not parent itself) for the first object with
    /// that name; only the direct children when recursive is false. Inactive children are found.
    /// </summary>
    public static GameObject FindChildByName(GameObject parent, string name, bool recursive = true)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
                return child.gameObject;
            if (recursive)
            {
                GameObject found = FindChildByName(child.gameObject, name, true);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    /// <summary>Brings the angle within one turn of zero, then clamps it to min..max.</summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}
