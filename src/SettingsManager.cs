/*
 * Keeps the player's settings in serialized private fields and writes the whole object to
 * PlayerPrefs as JSON every time a property setter runs. The constructor restores the fields from
 * the saved JSON. On a first run it picks the device language and stores the defaults instead. The
 * Language setter is the only one that does more than save: it also passes the new language to the
 * text loader.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's settings. Every change is saved at once (PlayerPrefs key "Settings", as JSON).
/// </summary>
[Serializable]
public class SettingsManager
{
    private const string SaveKey = "Settings";

    /// <summary>
    /// This field has no initializer; on a first run its value comes from LanguageDetection.
    /// </summary>
    [SerializeField] private SuportedLanguages language;
    [SerializeField] private Metrics metric = Metrics.Metric;
    [SerializeField] private QualityLevel qualityLevel = QualityLevel.High;
    [SerializeField] private QualityLevel resolutionLevel = QualityLevel.High;
    [SerializeField] private GeneralControlType selectedControlType = GeneralControlType.Normal;
    [SerializeField] private InputOptions selectedInput = InputOptions.Tilt;
    [SerializeField] private float soundVolume = 1f;
    [SerializeField] private float tiltSensitivity = 0.5f;

    /// <summary>
    /// Loads the saved settings; on a first start the language is the device's.
    /// </summary>
    public SettingsManager()
    {
        if (PlayerPrefs.HasKey(SaveKey))
        {
            // FromJsonOverwrite sets only the fields found in the saved JSON, so a field missing
            // from it keeps its initializer default.
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(SaveKey), this);
        }
        else
        {
            language = LanguageDetection.GetDeviceLanguage();
            // Saving here stores the defaults and the detected language, so the next start takes
            // the load branch.
            Save();
        }
    }

    /// <summary>
    /// Setting it also switches the language of the texts.
    /// </summary>
    public SuportedLanguages Language
    {
        get { return language; }
        // The constructor sets the language field directly and does not call TextLoaderManager;
        // only this setter does.
        set { language = value; TextLoaderManager.SetCurrentLanguage(value); Save(); }
    }

    public Metrics Metric
    {
        get { return metric; }
        set { metric = value; Save(); }
    }

    public QualityLevel QualityLevel
    {
        get { return qualityLevel; }
        set { qualityLevel = value; Save(); }
    }

    public QualityLevel ResolutionLevel
    {
        get { return resolutionLevel; }
        set { resolutionLevel = value; Save(); }
    }

    public GeneralControlType SelectedControlType
    {
        get { return selectedControlType; }
        set { selectedControlType = value; Save(); }
    }

    public InputOptions SelectedInput
    {
        get { return selectedInput; }
        set { selectedInput = value; Save(); }
    }

    public float SoundVolume
    {
        get { return soundVolume; }
        set { soundVolume = value; Save(); }
    }

    public float TiltSensitivity
    {
        get { return tiltSensitivity; }
        set { tiltSensitivity = value; Save(); }
    }

    private void Save()
    {
        // Each setter calls this even when the value is unchanged, and PlayerPrefs.Save writes to
        // disk straight away.
        PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }
}
