/*
 * Lazily builds one persistent GameObject with this component and an AudioSource; every UI sound
 * plays through that one source, so a new sound replaces the one playing.
 */
using UnityEngine;

/// <summary>Plays the menu sounds, each a clip under Resources/Audio/UI named after its UISound.</summary>
public class UISoundController : MonoBehaviour
{
    private static UISoundController instance;
    private AudioSource source;

    public static UISoundController GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UISoundController");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UISoundController>();
            instance.source = go.AddComponent<AudioSource>();
        }
        return instance;
    }

    public void PlaySoundById(UISound soundId)
    {
        // Resources.Load gives null when no clip has that name.
        source.clip = (AudioClip)Resources.Load("Audio/UI/" + soundId, typeof(AudioClip));
        source.Play();
    }
}
