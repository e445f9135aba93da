/*
 * Tints a particle cloud layer with the clear-sky cloud color for the current game hour. One
 * coroutine polls until LevelManager has a weather manager, takes DayTimeLightProperties from its
 * directional light, then starts a loop that refreshes the material color every restartCourutine
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class CloudsBedColor : MonoBehaviour {
	DayTimeLightProperties dayTimeLightProperties;

	/// <summary>
	/// Seconds between color refreshes in UpdateColor.
	/// </summary>
	float restartCourutine = 1f;
	void Start () {
		StartCoroutine(SetInstanceForWeatherManager());

	}
	IEnumerator SetInstanceForWeatherManager()
	{
		// Polls every 0.2 seconds, because the directional light is only reachable once the
		// weather manager exists.
		while(LevelManager.Instance.weatherManager == null)
			yield return new WaitForSeconds(0.2f);

		dayTimeLightProperties = LevelManager.Instance.weatherManager.GetDirectionalLight().GetComponent<DayTimeLightProperties>();
		StartCoroutine(UpdateColor());
	}
	IEnumerator UpdateColor()
	{
		while(true)
		{

			Color cloudColor = dayTimeLightProperties.GetClearSkyCloudsColor(LevelManager.Instance.gameTimeManager.GetHourOfDay());
			Renderer renderer = transform.GetComponent<ParticleSystemRenderer>();
			
			renderer.material.SetColor("_EmisColor",cloudColor);
			yield return new WaitForSeconds(restartCourutine);
		}
	}

}
