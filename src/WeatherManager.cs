using UnityEngine;

/// <summary>
/// The level's weather: sun and sky on the game hour, darker near a storm; places storm and fog.
/// </summary>
public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// The sun: a Light carrying DayTimeLightProperties.
    /// </summary>
    public GameObject directionalLight;
    public GameObject stormPrefab;
    public GameObject fogPrefab;
    /// <summary>
    /// Within this distance of the storm's centre the sky turns stormy, fully so at the centre.
    /// </summary>
    public float stormRadius = 300f;

    private DayTimeLightProperties sun;
    private GameObject storm;
    private GameObject fog;

    public void Initialize(float hour)
    {
        if (directionalLight != null)
        {
            sun = directionalLight.GetComponent<DayTimeLightProperties>();
            sun.Initialize(hour, GetStormDistance());
        }
    }

    private void Update()
    {
        if (sun != null)
        {
            sun.SetDayTime(LevelManager.Instance.gameTimeManager.GetHourOfDay(), GetStormDistance());
        }
    }

    public GameObject GetDirectionalLight()
    {
        return directionalLight;
    }

    /// <summary>
    /// The plane's distance to the storm in stormRadius units, 0 to 1 (1 without a storm).
    /// </summary>
    public float GetStormDistance()
    {
        if (storm == null || LevelManager.Instance.planeEngine == null)
        {
            return 1f;
        }
        return Mathf.Clamp01(Vector3.Distance(storm.transform.position, LevelManager.Instance.planeEngine.transform.position) / stormRadius);
    }

    /// <summary>
    /// Puts the storm (replacing an earlier one) at the local position under parent.
    /// </summary>
    public void SetWeather(Transform parent, Vector3 localPosition)
    {
        storm = Place(storm, stormPrefab, parent, localPosition);
    }

    public void SetFog(Transform parent, Vector3 localPosition)
    {
        fog = Place(fog, fogPrefab, parent, localPosition);
    }

    private GameObject Place(GameObject old, GameObject prefab, Transform parent, Vector3 localPosition)
    {
        if (old != null)
        {
            Destroy(old);
        }
        if (prefab == null)
        {
            return null;
        }
        GameObject placed = Instantiate(prefab, parent);
        placed.transform.localPosition = localPosition;
        return placed;
    }
}
