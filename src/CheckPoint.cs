using UnityEngine;

/// <summary>A track checkpoint; LevelParser links each to the next and the direction to it.</summary>
public class CheckPoint : MonoBehaviour
{
    public CheckPoint nextCheckPoint;
    public Vector3 trackDirection;
}
