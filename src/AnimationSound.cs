/*
 * Forwards a given sound name to the shared GameManager SoundLoader as an effect.
 */
using UnityEngine;

public class AnimationSound : MonoBehaviour {

	public void PlaySound(SoundNames sound)
	{
		Singleton<GameManager>.Instance.SoundLoader.AddFxSound(sound);
	}
}
