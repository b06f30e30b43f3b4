using UnityEngine;

/// <summary>
/// This class handles the music behaviour. Should be put on an empty object.
/// </summary>
public class BackgroundMusic : PersistentHumbleSingleton<BackgroundMusic> 
{
    /// the music to play
    public AudioClip SoundClip;
    protected AudioSource _source;

    /// <summary>
    /// On Start, creates an audio source and passes it the soundmanager, which will play it.
    /// </summary>
    void Start()
    {
        _source=gameObject.AddComponent<AudioSource>();
        // Playback is left to SoundManager, so the source must not start by itself.
        _source.playOnAwake = false;
        _source.spatialBlend=0; // force 2D sound
        _source.rolloffMode=AudioRolloffMode.Logarithmic;
        _source.loop = true;
        _source.clip=SoundClip;        
        // A new AudioSource is added on each Start, and it must be fully set up before this
        // handoff.
        PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(_source);
    }
}
