using UnityEngine;

/// <summary>Loops the menu music across the menu scenes.</summary>
public class UIMusicController : MonoBehaviour
{
    private static UIMusicController instance;
    private AudioSource source;

    public static UIMusicController GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UIMusicController");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UIMusicController>();
            instance.source = go.AddComponent<AudioSource>();
        }
        return instance;
    }

    /// <summary>Starts the music unless it is already playing; restart starts it over.</summary>
    public void PlayUIMusic(bool restart)
    {
        if (source.isPlaying && !restart)
            return;
        source.clip = (AudioClip)Resources.Load("Audio/UI/UIMusic", typeof(AudioClip));
        source.loop = true;
        source.Play();
    }
}
