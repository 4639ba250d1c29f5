using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the car's pose every physics step while a drift is on, and plays the recorded frames
/// back, in a loop, for the replay.
/// </summary>
public class Recorder : MonoBehaviour
{
    private readonly List<Vector3> positions = new List<Vector3>();
    private readonly List<Quaternion> rotations = new List<Quaternion>();
    private bool recording;
    private bool playing;
    private int playIndex;

    public int FrameCount
    {
        get { return positions.Count; }
    }

    public void startRecording()
    {
        recording = true;
    }

    public void stopRecording()
    {
        recording = false;
    }

    /// <summary>Stops the body and drives the car from the recorded frames.</summary>
    public void startPlayback()
    {
        recording = false;
        playing = true;
        playIndex = 0;
        Rigidbody body = GetComponent<Rigidbody>();
        body.velocity = Vector3.zero;
        body.isKinematic = true;
    }

    void FixedUpdate()
    {
        if (recording)
        {
            positions.Add(transform.position);
            rotations.Add(transform.rotation);
        }
        else if (playing && positions.Count > 0)
        {
            transform.position = positions[playIndex];
            transform.rotation = rotations[playIndex];
            playIndex = (playIndex + 1) % positions.Count;
        }
    }
}
