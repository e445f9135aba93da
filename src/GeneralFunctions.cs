using System.Text;
using UnityEngine;

/// <summary>
/// Helpers: units for the Metric setting (from km/h, metres, tonnes), rich text, names, layers.
/// </summary>
public static class GeneralFunctions
{
    private const float KmToMile = 0.621371f;
    private const float KmToNauticalMile = 0.539957f;
    private const float MetreToFoot = 3.28084f;
    private const float TonneToKiloPound = 2.20462f;

    private static Metrics Metric
    {
        get { return Singleton<GameManager>.Instance.SettingsManager.Metric; }
    }

    /// <summary>
    /// km/h converts as km do.
    /// </summary>
    public static int GetSpeed(float kmh)
    {
        return kmh.GetDistance();
    }

    public static string GetSpeedUnit()
    {
        switch (Metric)
        {
            case Metrics.Metric: return "KM/H";
            case Metrics.Imperial: return "MPH";
            default: return "KN";
        }
    }

    /// <summary>
    /// Metres, or feet for imperial and knots.
    /// </summary>
    public static int GetAltitude(float metres)
    {
        return Metric == Metrics.Metric ? (int)metres : (int)(metres * MetreToFoot);
    }

    public static string GetAltitudeUnit()
    {
        return Metric == Metrics.Metric ? "M" : "FT";
    }

    /// <summary>
    /// Kilometres (or metres) in the unit of the setting: as they are, in miles or in nautical miles.
    /// </summary>
    public static int GetDistance(this float distance)
    {
        switch (Metric)
        {
            case Metrics.Metric: return (int)distance;
            case Metrics.Imperial: return (int)(distance * KmToMile);
            default: return (int)(distance * KmToNauticalMile);
        }
    }

    public static string GetDistanceUnit()
    {
        switch (Metric)
        {
            case Metrics.Metric: return "KM";
            case Metrics.Imperial: return "MI";
            default: return "NM";
        }
    }

    /// <summary>
    /// Tonnes, or thousands of pounds for imperial and knots.
    /// </summary>
    public static int GetWeight(float tonnes)
    {
        return Metric == Metrics.Metric ? (int)tonnes : (int)(tonnes * TonneToKiloPound);
    }

    public static string GetWeightUnit()
    {
        return Metric == Metrics.Metric ? "T" : "KLB";
    }

    /// <summary>
    /// Unity rich text: &lt;color=#RRGGBBAA&gt;text&lt;/color&gt;.
    /// </summary>
    public static string ColoredText(string text, Color color)
    {
        Color32 c = color;
        return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", c.r, c.g, c.b, c.a, text);
    }

    /// <summary>
    /// Splits a joined name at its capitals: "SanFrancisco" gives "San Francisco".
    /// </summary>
    public static string AddSpaceInString(this string text)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (i > 0 && char.IsUpper(text[i]) && !char.IsUpper(text[i - 1]) && text[i - 1] != ' ')
            {
                result.Append(' ');
            }
            result.Append(text[i]);
        }
        return result.ToString();
    }

    public static void SetLayer(this GameObject go, int layer, bool includeChildren)
    {
        go.layer = layer;
        if (includeChildren)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                go.transform.GetChild(i).gameObject.SetLayer(layer, true);
            }
        }
    }

    /// <summary>
    /// The device's activity indicator, shown while a purchase runs.
    /// </summary>
    public static void StartLoadingIndicator()
    {
        Handheld.StartActivityIndicator();
    }

    public static void StopLoadingIndicator()
    {
        Handheld.StopActivityIndicator();
    }
}
