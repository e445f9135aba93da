/*
 * Drives the directional light, fog, ambient light and a runtime skybox from a game hour and a
 * storm blend. Initialize caches the Light, installs a copy of the Skybox material and then calls
 * SetDayTime, so it must run before any later SetDayTime. SetDayTime blends clear and storm
 * atmosphere, sets sky shader values and tilts the light from lightCurve. Gradients are sampled at
 * hour / 24, while curves take the raw hour.
 */
using UnityEngine;

public class DayTimeLightProperties : MonoBehaviour {
	/// <summary>
	/// Evaluated at the raw hour; its absolute value scales the light tilt in SetDayTime.
	/// </summary>
	public AnimationCurve lightCurve;


	[System.Serializable]
	public struct DayNightAtmosphereProperties
	{
		public Gradient nightDayColor;
		public Gradient ambientColor;
		public Gradient nightDayFogColor;
		public float fogDistance;
		public Gradient cloudsColor;
	}

	[System.Serializable]
	public struct SkyProperties
	{
		public AnimationCurve skyGradientCurve;
		public AnimationCurve sunSizeCurve;
		public Gradient sunTintColor;
		public Gradient skyTopColor;
		public Gradient skyMiddleColor;
		public Gradient skyEquatorColor;
		public Gradient skyGroundColor;
	}

	[SerializeField] DayNightAtmosphereProperties clearSky;
	[SerializeField] DayNightAtmosphereProperties stormSky;
	[SerializeField] SkyProperties skyProperties;

	Light mainLight;
	Material skyMat;

	public void Initialize(float hour, float stormDistance)
	{
		mainLight = GetComponent<Light>();
		// Copying the loaded material means later SetFloat and SetColor calls change only this
		// runtime skybox.
		skyMat = new Material(Resources.Load("Skybox") as Material);
		RenderSettings.skybox = skyMat;
		
		SetDayTime(hour,stormDistance);
	}
	/// <summary>
	/// Returns 90 for hours from 13.5 up to 24 and 0 for every other hour, including 6 to 13.5 and
	/// values outside 0 to 24.
	/// </summary>
	float GetRotationVal(float hour)
	{
		float val = 0;
		if(hour >=13.5 && hour < 21)
		{
			val = 90;
		}
		else if(hour >= 21 && hour < 24)
		{
			val = 90;
		}
		else if(hour >=0 && hour < 6) 
		{
			val = 0;
		}
		return val;
	}

	public void SetDayTime(float hour,float distance)
	{
		SetAtmosphere(hour, distance);
		SetSky(hour);
		float baseAngle = GetRotationVal(hour);
		float lightAngle = 0;
		// With base 90 the tilt runs downward: hour 15 with curve 0.5 gives 90 + (90 - 45) = 135.
		// With base 0 it runs upward: curve 0.5 gives 45.
		if(baseAngle != 0 && baseAngle != 180)
		{
			lightAngle = baseAngle +  (90 -  90 * (Mathf.Abs(lightCurve.Evaluate(hour))));
		}
		else 
		{
			lightAngle = baseAngle +  90 * (Mathf.Abs(lightCurve.Evaluate(hour)));
		}
		transform.rotation = Quaternion.Euler(lightAngle,0,0);
	}
	void SetSky(float hour)
	{
		skyMat.SetFloat("_SunSize",skyProperties.sunSizeCurve.Evaluate(hour));
		skyMat.SetFloat("_SkyExponent",skyProperties.skyGradientCurve.Evaluate(hour));
		skyMat.SetColor("_SunTint", skyProperties.sunTintColor.Evaluate(hour/24));
		skyMat.SetColor("_SkyTopColor", skyProperties.skyTopColor.Evaluate(hour/24));
		skyMat.SetColor("_SkyMidColor", skyProperties.skyMiddleColor.Evaluate(hour/24));
		skyMat.SetColor("_SkyEquatorColor", skyProperties.skyEquatorColor.Evaluate(hour/24));
		skyMat.SetColor("_GroundColor", skyProperties.skyGroundColor.Evaluate(hour/24));
	}

	/// <summary>
	/// distance weights clear against storm: 1 is fully clear, 0 is fully storm, and 0.25 gives a
	/// fog end of 0.25 of the clear value plus 0.75 of the storm value.
	/// </summary>
	void SetAtmosphere(float hour, float distance)
	{
		// hour / 24 maps the day onto the gradient's 0 to 1 range, so hour 18 samples at 0.75.
		mainLight.color = clearSky.nightDayColor.Evaluate(hour/24) * distance + stormSky.nightDayColor.Evaluate(hour/24) * ( 1 -  distance);
		RenderSettings.ambientLight = clearSky.ambientColor.Evaluate(hour/24) * distance+ stormSky.ambientColor.Evaluate(hour/24) * (1 - distance);
		RenderSettings.fogColor =  clearSky.nightDayFogColor.Evaluate(hour/24) * distance+ stormSky.nightDayFogColor.Evaluate(hour/24) * (1 - distance);
		RenderSettings.fogEndDistance =  clearSky.fogDistance * distance + stormSky.fogDistance * (1 - distance);
	}
	public Color GetClearSkyCloudsColor(float hour)
	{
		return clearSky.cloudsColor.Evaluate(hour / 24);
	}
	public Color GetStormSkyCloudsColor(float hour)
	{
		return stormSky.cloudsColor.Evaluate(hour / 24);
	}
}
