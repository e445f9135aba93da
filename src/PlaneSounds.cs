using UnityEngine;

/// <summary>
/// The plane's own sounds: the engine loop, pitched by the RPM, and the tyres touching down.
/// </summary>
public class PlaneSounds : MonoBehaviour
{
    [SerializeField] private AudioSource engineSound;
    [SerializeField] private AudioSource tireSound;

    /// <summary>
    /// While on, the loop plays at the effects volume with a pitch from 0.5 at 0 RPM to 1.5 at 7000.
    /// </summary>
    public void EngineLoopSound(bool on, float rpm)
    {
        if (on)
        {
            engineSound.volume = Singleton<GameManager>.Instance.SoundLoader.GetFxVolume();
            engineSound.pitch = 0.5f + rpm / 7000f;
            if (!engineSound.isPlaying)
            {
                engineSound.Play();
            }
        }
        else if (engineSound.isPlaying)
        {
            engineSound.Stop();
        }
    }

    public void TireSound()
    {
        tireSound.PlayOneShot(tireSound.clip, Singleton<GameManager>.Instance.SoundLoader.GetFxVolume());
    }
}
