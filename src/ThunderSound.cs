/*
 * Plays a random thunder clip at the effects volume, waits a random time, then starts itself again
 * to repeat without end.
 */
using UnityEngine;
using System.Collections;

public class ThunderSound : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] thunderClip;
    [SerializeField]
    private float waitingTimeToThunderPlay;
    private AudioSource audioSource;
    private float volume;
    // Use this for initialization
    private void Start()
    {
        audioSource = transform.GetComponent<AudioSource>();
        // Keeps the inspector volume so each play scales the original value rather than an already
        // scaled one.
        volume = audioSource.volume;
        StartCoroutine(ThunderCorutine());
    }

    private IEnumerator ThunderCorutine()
    {
        // The wait spans from the base time divided by 1.2 to the base time times 1.5, e.g. 10
        // gives about 8.33 to 15 seconds.
        float timeToWait = UnityEngine.Random.Range(waitingTimeToThunderPlay / 1.2f, waitingTimeToThunderPlay * 1.5f);
        float elapsedTime = 0;
		audioSource.volume = volume * GameManager.Instance.SoundLoader.GetFxVolume();
		audioSource.PlayOneShot(thunderClip[UnityEngine.Random.Range(0, thunderClip.Length)]);
        while (elapsedTime < timeToWait)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        StartCoroutine(ThunderCorutine());
    }
}
