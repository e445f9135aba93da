/*
 * Loads each effect clip from Resources by the sound's enum name on every call and plays it at the
 * volume stored in the settings. Overlapping sounds share one AudioSource that is added on first
 * use and played with PlayOneShot. Non-overlapping sounds each get their own AudioSource, kept in
 * a dictionary and restarted when the sound is requested again. StopFxSounds stops every source
 * created so far.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the interface sound effects (clips from Resources/Sounds/&lt;SoundNames&gt;) at the settings volume.
/// </summary>
public class SoundLoader : MonoBehaviour
{
    private AudioSource oneShotSource;
    private readonly Dictionary<SoundNames, AudioSource> singleSources = new Dictionary<SoundNames, AudioSource>();

    /// <summary>
    /// overlap plays the sound over the ones playing; otherwise it restarts that sound's own source.
    /// </summary>
    public void AddFxSound(SoundNames sound, bool overlap = true)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + sound);
        if (clip == null)
        {
            Debug.Log("Missing sound Sounds/" + sound);
            // A missing clip is only logged, and nothing plays.
            return;
        }
        if (overlap)
        {
            if (oneShotSource == null)
            {
                oneShotSource = gameObject.AddComponent<AudioSource>();
            }
            oneShotSource.PlayOneShot(clip, GetFxVolume());
        }
        else
        {
            AudioSource source;
            if (!singleSources.TryGetValue(sound, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                singleSources[sound] = source;
            }
            // Stopping before the clip is swapped makes a repeated request start the sound again
            // from the beginning instead of layering it.
            source.Stop();
            source.clip = clip;
            source.volume = GetFxVolume();
            source.Play();
        }
    }

    public void StopFxSounds()
    {
        if (oneShotSource != null)
        {
            oneShotSource.Stop();
        }
        foreach (AudioSource source in singleSources.Values)
        {
            source.Stop();
        }
    }

    public float GetFxVolume()
    {
        // The volume is read when a sound starts, so changing the setting does not affect sounds
        // that are already playing.
        return Singleton<GameManager>.Instance.SettingsManager.SoundVolume;
    }
}
