/*
 * Fades two particle systems in and out as fog on a cycle driven by the game clock. Start saves
 * each system's configured maxParticles as its ceiling and sets both to zero. The coroutine then
 * steps a four-state cycle: None ramps up, Appear snaps to the ceiling, Full ramps down, and
 * Disappear picks a new random start hour. A transition fires when the hour of day falls within
 * half an hour after hourToDoSomething, and each transition moves that target hour on. FogParticle
 * runs the ramps.
 */
using UnityEngine;
using System.Collections;

public class FogCircle : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem primaryParticleSystem;
	[SerializeField]
	private ParticleSystem secondaryParticleSystem;
	private enum FogState { None, Appear, Full, Disappear };
	private ParticleSystem.MainModule mainPrimaryParticleSystem;
	private ParticleSystem.MainModule mainSecondaryParticleSystem;
	private GameTimeManager gameTimeManager;
	private FogState fogState;
	private float hourToDoSomething;
	/// <summary>
	/// Ceilings saved from the inspector values before they are zeroed, used as ramp targets and to
	/// scale the ramp speed.
	/// </summary>
	private int maxPrimary;
	private int maxSecondary;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
		mainPrimaryParticleSystem = primaryParticleSystem.main;
		mainSecondaryParticleSystem = secondaryParticleSystem.main;

		maxPrimary = mainPrimaryParticleSystem.maxParticles;
		maxSecondary = mainSecondaryParticleSystem.maxParticles;

		mainPrimaryParticleSystem.maxParticles = 0;
		mainSecondaryParticleSystem.maxParticles = 0;

		StartCoroutine(FogCorutine());
	}

	private IEnumerator FogCorutine()
	{
		// Polls once per frame until LevelManager exposes its GameTimeManager, since every later
		// step reads the clock.
		while (gameTimeManager == null)
		{
			gameTimeManager = LevelManager.Instance.gameTimeManager;
			yield return null;
		}

		int startFogHour = Random.Range(0, 24);
		int durationFogHour = Random.Range(7, 15);
		hourToDoSomething = startFogHour;
		fogState = FogState.None;

		mainPrimaryParticleSystem.maxParticles = 0;
		mainSecondaryParticleSystem.maxParticles = 0;

		Debug.Log(startFogHour + "    " + durationFogHour + "            " + gameTimeManager.GetHourOfDay());

		while (true)
		{
			// Wraps targets past midnight so the hour of day can still reach them, e.g. 23 + 10 =
			// 33 becomes 9.
			if (hourToDoSomething >= 24)
			{
				hourToDoSomething %= 24;
			}

			// Each case moves hourToDoSomething out of this half-hour window, so a state change
			// happens once and is not repeated on later frames.
			if (gameTimeManager.GetHourOfDay() >= hourToDoSomething && gameTimeManager.GetHourOfDay() < hourToDoSomething + 0.5f)
			{
				//FINITE MACCHINE A STATI
				switch (fogState)
				{
					case FogState.None: //Se non c'è nebbia, ne aggiungo
						StartCoroutine(FogParticle(maxPrimary, maxSecondary));
						fogState = FogState.Appear;
						hourToDoSomething++;
						Debug.Log("START PARTICLE   " + gameTimeManager.GetHourOfDay());
						break;
					case FogState.Appear: //Se c'è la nebbia, e sta comparendo/aumentando, dopo tot ore la faccio scomparire
						fogState = FogState.Full;
						// The first cycle's Full phase lasts 7 to 14 hours, because Random.Range
						// with ints excludes its upper bound; later cycles use 3 to 6.
						hourToDoSomething += durationFogHour;
						mainPrimaryParticleSystem.maxParticles = maxPrimary;
						mainSecondaryParticleSystem.maxParticles = maxSecondary;
						Debug.Log("FULL PARTICLE   " + gameTimeManager.GetHourOfDay());
						break;
					case FogState.Full: //Se la nebbia è al massimo e devo ridurla
						StartCoroutine(FogParticle(0, 0));
						fogState = FogState.Disappear;
						hourToDoSomething++;
						Debug.Log("END PARTICLE   " + gameTimeManager.GetHourOfDay());
						break;
					case FogState.Disappear: //Se la nebbia sta svanendo, la faccio ricomparire
						fogState = FogState.None;
						startFogHour = Random.Range(0, 24);
						durationFogHour = Random.Range(3, 7);
						hourToDoSomething = startFogHour;
						mainPrimaryParticleSystem.maxParticles = 0;
						mainSecondaryParticleSystem.maxParticles = 0;
						Debug.Log("START AGAIN   " + startFogHour + "    " + durationFogHour + "            " + gameTimeManager.GetHourOfDay());
						break;
				}
			}
			yield return null;
		}
	}

	private IEnumerator FogParticle(float valPrimary, float valSecondary)
	{
		float maxPrimaryParticle = mainPrimaryParticleSystem.maxParticles;
		float maxSecondaryParticle = mainSecondaryParticleSystem.maxParticles;

		while (mainPrimaryParticleSystem.maxParticles != valPrimary || mainSecondaryParticleSystem.maxParticles != valSecondary)
		{
			// Each step moves by maxPrimary / 3600 per unit of GetDeltaTime, so a full ramp
			// between zero and the ceiling takes 3600 units of summed clock delta.
			maxPrimaryParticle = Mathf.MoveTowards(maxPrimaryParticle, valPrimary, maxPrimary / 3600f * gameTimeManager.GetDeltaTime());
			maxSecondaryParticle = Mathf.MoveTowards(maxSecondaryParticle, valSecondary, maxSecondary / 3600f * gameTimeManager.GetDeltaTime());

			mainPrimaryParticleSystem.maxParticles = (int)maxPrimaryParticle;
			mainSecondaryParticleSystem.maxParticles = (int)maxSecondaryParticle;

			yield return null;
		}
	}
}
