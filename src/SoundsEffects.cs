/*
 * Plays looping sound effects, each type on its own AudioSource that is added to this object the
 * first time the type is played, using a clip loaded from Resources. PlaySound sets the volume,
 * scaled by the game's effects volume, and starts the loop. StopSound hands the source to a fading
 * coroutine, and StopSoundInstant stops it at once. Both share the fading set with the coroutine:
 * PlaySound and StopSoundInstant take the type out of it, which makes a running fade stop early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looping plane effects (clips from Resources/Sounds/&lt;SoundEffectType&gt;), one source each.
/// </summary>
public class SoundsEffects : Singleton<SoundsEffects>
{
    private const float FadeTime = 0.5f;
    private readonly Dictionary<SoundEffectType, AudioSource> sources = new Dictionary<SoundEffectType, AudioSource>();
    private readonly HashSet<SoundEffectType> fading = new HashSet<SoundEffectType>();

    /// <summary>
    /// Starts the effect looping at volume times the effects volume.
    /// </summary>
    public void PlaySound(SoundEffectType type, float volume)
    {
        AudioSource source = GetSource(type);
        if (source == null)
        {
            return;
        }
        // The type leaves the fading set, so a fade in progress quits at its next frame without
        // stopping the source and the volume set below holds.
        fading.Remove(type);
        source.volume = volume * Singleton<GameManager>.Instance.SoundLoader.GetFxVolume();
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Fades the effect out, then stops it.
    /// </summary>
    public void StopSound(SoundEffectType type)
    {
        AudioSource source;
        // fading.Add is false while a fade already runs, so repeated StopSound calls start no
        // second coroutine. A type never played, or a source not playing, is left alone.
        if (sources.TryGetValue(type, out source) && source.isPlaying && fading.Add(type))
        {
            StartCoroutine(FadeOut(type, source));
        }
    }

    public void StopSoundInstant(SoundEffectType type)
    {
        AudioSource source;
        if (sources.TryGetValue(type, out source))
        {
            fading.Remove(type);
            source.Stop();
        }
    }

    /// <summary>
    /// Ends early, leaving the sound on, when it is played again meanwhile.
    /// </summary>
    private IEnumerator FadeOut(SoundEffectType type, AudioSource source)
    {
        float startVolume = source.volume;
        // With a start volume of 0.8, at t = 0.25 the volume is 0.8 × (1 − 0.5) = 0.4. The loop
        // ends once the summed frame times reach 0.5, so the last volume set is a little above
        // zero.
        for (float t = 0; t < FadeTime; t += Time.deltaTime)
        {
            if (!fading.Contains(type))
            {
                yield break;
            }
            source.volume = startVolume * (1 - t / FadeTime);
            yield return null;
        }
        // Remove is false if the type was played or stopped instantly after the last frame's
        // check, so only a fade that is still wanted stops the source.
        if (fading.Remove(type))
        {
            source.Stop();
        }
    }

    private AudioSource GetSource(SoundEffectType type)
    {
        AudioSource source;
        if (!sources.TryGetValue(type, out source))
        {
            // A missing clip is not cached, so each later play of that type loads and logs again.
            AudioClip clip = Resources.Load<AudioClip>("Sounds/" + type);
            if (clip == null)
            {
                Debug.Log("Missing sound Sounds/" + type);
                return null;
            }
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = true;
            sources[type] = source;
        }
        return source;
    }
}
