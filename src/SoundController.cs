/*
 * Plays sound effects through one shared AudioSource, loading each clip by its SoundsType name and
 * caching it. A looping sound takes over the source's clip, while a one-shot sound plays on top of
 * whatever is playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MSingleton<SoundController>
{
    public AudioSource audioSource;

    private Dictionary<SoundsType, AudioClip> clips = new Dictionary<SoundsType, AudioClip>();

    /// <summary>
    /// Plays the sound once, or as the looping clip.
    /// </summary>
    public void PlayEffect(SoundsType soundsType, bool isLoop, float volume = 1f)
    {
        AudioClip clip;
        if (!clips.TryGetValue(soundsType, out clip))
        {
            // SoundsType.Dead loads "Sounds/Dead"; a null result is cached too, so a missing clip
            // is looked up only once.
            clip = Resources.Load<AudioClip>("Sounds/" + soundsType);
            clips[soundsType] = clip;
        }
        if (isLoop)
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.volume = volume;
            audioSource.Play();
        }
        else
        {
            audioSource.PlayOneShot(clip, volume);
        }
    }
}
