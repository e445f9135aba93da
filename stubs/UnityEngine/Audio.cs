// Stand-in for UnityEngine.AudioSource and AudioClip: hold their values and record what is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public List<AudioClip> OneShots = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { OneShots.Add(clip); isPlaying = true; }
    }
}
