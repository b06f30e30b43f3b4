// Stands in for the Corgi Engine (which is not rebuilt here): plays the background music, one
// source at a time.
using UnityEngine;

public class SoundManager : PersistentSingleton<SoundManager>
{
    protected AudioSource _backgroundMusic;

    /// <summary>
    /// Stops the music that played before and plays the given source.
    /// </summary>
    public void PlayBackgroundMusic(AudioSource musicAudioSource)
    {
        if (_backgroundMusic != null && _backgroundMusic != musicAudioSource)
        {
            _backgroundMusic.Stop();
        }
        _backgroundMusic = musicAudioSource;
        _backgroundMusic.Play();
    }
}
