/*
 * Lets the player cycle through settings with left and right arrow buttons and two sliders,
 * writing each choice straight into SettingsManager. Each arrow-driven setting has an
 * UpdateXValue(step) method that adds the step to the stored enum value, wraps it around the
 * enum's length, redraws its label or image and stores the result. A step of 0 just redraws the
 * current value. Start reads the language, hooks up the volume and tilt sliders, and calls each
 * update with 0. Language and steering changes rerun RefreshTexts, which reloads every title and
 * redraws the control type, graphics and resolution labels.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsPopup : GenericPopup
{
    [SerializeField] private Text titleText;

    [SerializeField] private LanguageStructure languageStructure;
    [SerializeField] private UnitsStructure unitsStructure;
    [SerializeField] private VolumeStructure volumeStructure;
    [SerializeField] private GraphicsStructure graphicsStructure;
    [SerializeField] private ResolutionStructure resolutionStructure;
    [SerializeField] private SteeringStructure steeringStructure;
    [SerializeField] private TiltSensivityStructure tiltSensivityStructure;
    [SerializeField] private ControlTypeStructure controlTypeStructure;

    /// <summary>
    /// Wrapping treats the enum values as 0 to count - 1.
    /// </summary>
    private int languageNumber;
    private SuportedLanguages currentlanguage;
    /// <summary>
    /// The language index is kept in this popup, while the other settings are reread from
    /// SettingsManager on every step.
    /// </summary>
    private int intCurrentLanguage;

    public override void Start()
    {
        base.Start();

        languageNumber = System.Enum.GetValues(typeof(SuportedLanguages)).Length;
        currentlanguage = SettingsManager.Language;
        intCurrentLanguage = (int)currentlanguage;

        // Step 0 shows the saved language's flag and already calls RefreshTexts, so the next call
        // repeats that work.
        UpdateLanguageValue(0);
        RefreshTexts();

        UpdateUnitsValue(0);
        
        // Slider values are set before listeners are added, so these initial assignments fire no
        // callback.
        UpdateVolumeValue(SettingsManager.SoundVolume);
        volumeStructure.slider.value = SettingsManager.SoundVolume;
        volumeStructure.slider.onValueChanged.AddListener(UpdateVolumeValue);
        UpdateTiltSensitivityValue(SettingsManager.TiltSensitivity);
        tiltSensivityStructure.slider.value = SettingsManager.TiltSensitivity;
        tiltSensivityStructure.slider.onValueChanged.AddListener(UpdateTiltSensitivityValue);


        UpdateGraphicsValue(0);
        UpdateResolutionValue(0);
        UpdateSteeringValue(0);
        UpdateControlTypeValue(0);
    }

    private void RefreshTexts()
    {
        titleText.text = TextLoaderManager.GetText(TextIds.Settings.ToString());

        UpdateUnitsTexts();

        UpdateLanguageTexts();
        UpdateVolumeTexts();
        UpdateTiltSensitivityTexts();
        UpdateGraphicsTexts();
        UpdateResolutionTexts();
        UpdateSteeringTexts();
        // Control type, graphics and resolution redraw their values here with step 0 because those
        // labels come from GetText; units use fixed strings and are not redrawn.
        UpdateControlTypeTextes();
    }
    
    private void UpdateControlTypeTextes()
    {
        controlTypeStructure.title.text = TextLoaderManager.GetText(TextIds.ControlType.ToString());
        UpdateControlTypeValue(0);
    }

    private void UpdateControlTypeValue(int val)
    {
        int numberOfNumeration = System.Enum.GetValues(typeof(GeneralControlType)).Length;
        GeneralControlType currentValue = this.SettingsManager.SelectedControlType;

        int tempValue = (int)currentValue;
        tempValue = tempValue + val;

        // Wrapping works both ways: past the last member goes to 0, and below 0 goes to the last.
        // For example, with two control types, 1 + 1 = 2 becomes 0.
        if(tempValue >= numberOfNumeration)
        {
            tempValue = 0;
        }
        else if(tempValue < 0)
        {
            tempValue = numberOfNumeration - 1;
        }

        currentValue = (GeneralControlType)tempValue;

        // Only Normal and Simulation set a label; any other value leaves the previous text.
        switch (currentValue)
        {
            case GeneralControlType.Normal:
                controlTypeStructure.value.text = TextLoaderManager.GetText(TextIds.Normal.ToString());
                break;
            case GeneralControlType.Simulation:
                controlTypeStructure.value.text = TextLoaderManager.GetText(TextIds.Simulation.ToString());
                break;
        }

        this.SettingsManager.SelectedControlType = currentValue;
    }
    private void UpdateUnitsTexts()
    {
        unitsStructure.title.text = TextLoaderManager.GetText(TextIds.Units.ToString());
    }

    private void UpdateUnitsValue(int val)
    {
        int numberOfNumeration = System.Enum.GetValues(typeof(Metrics)).Length;
        Metrics currentValue = this.SettingsManager.Metric;

        int tempValue = (int)currentValue;
        tempValue = tempValue + val;

        if (tempValue >= numberOfNumeration)
        {
            tempValue = 0;
        }
        else if (tempValue < 0)
        {
            tempValue = numberOfNumeration - 1;
        }

        currentValue = (Metrics)tempValue;

        // Metric shows KMH, Imperial shows MPH, and every other value shows KNOTS.
        if(currentValue == Metrics.Metric)
        {
            unitsStructure.value.text = "KMH";
        }
        else if(currentValue == Metrics.Imperial)
        {
            unitsStructure.value.text = "MPH";
        }
        else
        {
            unitsStructure.value.text = "KNOTS";
        }

        this.SettingsManager.Metric = currentValue;
    }

    private void UpdateLanguageTexts()
    {
        languageStructure.title.text = TextLoaderManager.GetText(TextIds.Language.ToString());
    }

    private void UpdateLanguageValue(int val)
    {
        intCurrentLanguage += val;

        if (intCurrentLanguage >= languageNumber)
        {
            intCurrentLanguage = 0;
        }
        else if (intCurrentLanguage < 0)
        {
            intCurrentLanguage = languageNumber - 1;
        }


        currentlanguage = (SuportedLanguages)intCurrentLanguage;


        // First throws if languageFlags has no entry for the chosen language, so the inspector
        // array needs one entry per SuportedLanguages member.
        languageStructure.flagHolder.sprite = languageStructure.languageFlags.First(cond => cond.language == currentlanguage).flagSprite;
        this.SettingsManager.Language = (SuportedLanguages)intCurrentLanguage;

        // RefreshTexts runs after the new language is stored in SettingsManager.
        RefreshTexts();
    }

    private void UpdateSteeringTexts()
    {
        steeringStructure.title.text = TextLoaderManager.GetText(TextIds.SteeringMode.ToString());
    }

    private void UpdateSteeringValue(int val)
    {
        int numberOfNumeration = System.Enum.GetValues(typeof(InputOptions)).Length;
        InputOptions currentValue = this.SettingsManager.SelectedInput;

        int tempValue = (int)currentValue;
        tempValue = tempValue + val;

        // Steering wraps over 1 to count - 1 and never uses 0. With four members, 3 + 1 wraps to 1
        // and 1 - 1 wraps to 3.
        if (tempValue >= numberOfNumeration)
        {
            tempValue = 1;
        }
        else if (tempValue < 1)
        {
            tempValue = numberOfNumeration - 1;
        }

        currentValue = (InputOptions)tempValue;

        // First throws if steeringSprite has no entry for the chosen input.
        steeringStructure.valueImage.sprite = steeringStructure.steeringSprite.First(cond => cond.controlType == currentValue).controlSprite;

        this.SettingsManager.SelectedInput = currentValue;

        RefreshTexts();
    }

    private void UpdateVolumeTexts()
    {
        volumeStructure.title.text = TextLoaderManager.GetText(TextIds.Volume.ToString());
    }

    /// <summary>
    /// The volume slider calls this on every move and stores the raw slider value.
    /// </summary>
    private void UpdateVolumeValue(float val)
    {
        SettingsManager.SoundVolume = val;
    }

    private void UpdateTiltSensitivityTexts()
    {
        tiltSensivityStructure.title.text = TextLoaderManager.GetText(TextIds.TiltSensitivity.ToString());
    }

    private void UpdateTiltSensitivityValue(float val)
    {
        SettingsManager.TiltSensitivity = val;
    }

    private void UpdateGraphicsTexts()
    {
        graphicsStructure.title.text = TextLoaderManager.GetText(TextIds.Graphics.ToString());
        UpdateGraphicsValue(0);
    }

    private void UpdateGraphicsValue(int val)
    {
        int numberOfNumeration = System.Enum.GetValues(typeof(QualityLevel)).Length;
        QualityLevel currentValue = this.SettingsManager.QualityLevel;

        int tempValue = (int)currentValue;

        tempValue = tempValue + val;

        if (tempValue >= numberOfNumeration)
        {
            tempValue = 0;
        }
        else if(tempValue < 0)
        {
            tempValue = numberOfNumeration - 1;
        }

        currentValue = (QualityLevel)tempValue;

        // The QualityLevel member name itself is used as the text id.
        graphicsStructure.value.text = TextLoaderManager.GetText(currentValue.ToString());

        this.SettingsManager.QualityLevel = currentValue;

    }

    private void UpdateResolutionTexts()
    {
        resolutionStructure.title.text = TextLoaderManager.GetText(TextIds.Resolution.ToString());
        UpdateResolutionValue(0);
    }

    private void UpdateResolutionValue(int val)
    {
        // Resolution also cycles over QualityLevel, but reads and stores ResolutionLevel.
        int numberOfNumeration = System.Enum.GetValues(typeof(QualityLevel)).Length;
        QualityLevel currentValue = this.SettingsManager.ResolutionLevel;

        int tempValue = (int)currentValue;

        tempValue = tempValue + val;

        if (tempValue >= numberOfNumeration)
        {
            tempValue = 0;
        }
        else if (tempValue < 0)
        {
            tempValue = numberOfNumeration - 1;
        }

        currentValue = (QualityLevel)tempValue;

        resolutionStructure.value.text = TextLoaderManager.GetText(currentValue.ToString());

        this.SettingsManager.ResolutionLevel = currentValue;

    }


    
	public override void PerformClickActionsPopup (GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        // Each button name is checked in its own if; other names get only the base handling.
        if (button.name == "CloseButton")
        {
            ClosePopup();
        }

        if (button.name == "LeftArrowUnitsButton")
        {
            UpdateUnitsValue(-1);
        }

        if (button.name == "RightArrowUnitsButton")
        {
            UpdateUnitsValue(1);
        }

        if (button.name == "LeftArrowLanguageButton")
        {
            UpdateLanguageValue(-1);
        }

        if (button.name == "RightArrowLanguageButton")
        {
            UpdateLanguageValue(1);
        }

        if (button.name == "LeftArrowSteeringButton")
        {
            UpdateSteeringValue(-1);
        }

        if (button.name == "RightArrowSteeringButton")
        {
            UpdateSteeringValue(1);
        }

        if (button.name == "LeftArrowGraphicsButton")
        {
            UpdateGraphicsValue(-1);
        }

        if (button.name == "RightArrowGraphicsButton")
        {
            UpdateGraphicsValue(1);
        }

        if (button.name == "LeftArrowResolutionButton")
        {
            UpdateResolutionValue(-1);
        }

        if (button.name == "RightArrowResolutionButton")
        {
            UpdateResolutionValue(1);
        }
        if (button.name == "LeftArrowControlTypeButton")
        {
            UpdateControlTypeValue(-1);
        }

        if (button.name == "RightArrowControlTypeButton")
        {
            UpdateControlTypeValue(1);
        }
        
    }


    public override void DestroyPopup()
    {
        base.DestroyPopup();

        // Removes the volume slider callbacks added in Start.
        volumeStructure.slider.onValueChanged.RemoveAllListeners();
    }


    /// <summary>
    /// Serializable groups of UI references, one per settings row, filled in the inspector.
    /// </summary>
    [Serializable]
    public struct LanguageStructure
    {
        public Text title;
        public Image flagHolder;

        public LanguageFlags[] languageFlags;
    }

    /// <summary>
    /// Pairs a language with its flag; UpdateLanguageValue uses the first entry for the current
    /// language.
    /// </summary>
    [Serializable]
    public struct LanguageFlags
    {
        public SuportedLanguages language;
        public Sprite flagSprite;
    }

    [Serializable]
    public struct UnitsStructure
    {
        public Text title;
        public Text value;
    }

    [Serializable]
    public struct VolumeStructure
    {
        public Text title;
        public Slider slider;
    }

    [Serializable]
    public struct TiltSensivityStructure
    {
        public Text title;
        public Slider slider;
    }

    [Serializable]
    public struct GraphicsStructure
    {
        public Text title;
        public Text value;
    }

    [Serializable]
    public struct ResolutionStructure
    {
        public Text title;
        public Text value;
    }

    [Serializable]
    public struct SteeringStructure
    {
        public Text title;
        public Image valueImage;

        public SteeringSprite[] steeringSprite;
    }

    /// <summary>
    /// Pairs an input option with its sprite; UpdateSteeringValue uses the first entry matching the
    /// current option.
    /// </summary>
    [Serializable]
    public struct SteeringSprite
    {
        public InputOptions controlType;
        public Sprite controlSprite;
    }

    [Serializable]
    public struct ControlTypeStructure
    {
        public Text title;
        public Text value;
    }

}
