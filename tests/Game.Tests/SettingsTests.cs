/*
 * Opens the settings popup from a prefab whose parts are built by reflection. The tests check that
 * it shows the stored settings, that each arrow steps and saves its setting, and that the language
 * arrow relabels the popup. Open fills the prefab, Part and Label read a named part of a group
 * back, and a new SettingsManager reads what was saved.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    // The prefab: blank parts in each setting's group, a flag per language, a sprite per input option.
    static SettingsPopup Open(GarageInterface garage)
    {
        // Every non-public instance field of SettingsPopup is treated as a setting group; only
        // groups whose type is nested get their public fields filled, and the rest are written
        // back unchanged.
        SettingsPopup prefab = Prefabs.Popup<SettingsPopup>();
        foreach (FieldInfo group in typeof(SettingsPopup).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            object part = group.GetValue(prefab);
            foreach (FieldInfo field in group.FieldType.IsNested ? group.FieldType.GetFields() : new FieldInfo[0])
            {
                if (typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    // A component part lives on a child named after the group plus the field, for
                    // example unitsStructurevalue for the value Text of the unitsStructure group.
                    field.SetValue(part, Prefabs.Child(prefab.transform, group.Name + field.Name).AddComponent(field.FieldType));
                }
                else if (field.FieldType.IsArray)
                {
                    Type type = field.FieldType.GetElementType();
                    // An array part gets one entry per value of the enum held by the element
                    // type's first field; the second field gets a Sprite named after that value,
                    // which is why the tests can read sprite names such as FR or Tilt.
                    Array keys = Enum.GetValues(type.GetFields()[0].FieldType);
                    Array entries = Array.CreateInstance(type, keys.Length);
                    for (int i = 0; i < keys.Length; i++)
                    {
                        object entry = Activator.CreateInstance(type);
                        type.GetFields()[0].SetValue(entry, keys.GetValue(i));
                        type.GetFields()[1].SetValue(entry, new Sprite { name = keys.GetValue(i).ToString() });
                        entries.SetValue(entry, i);
                    }
                    field.SetValue(part, entries);
                }
            }
            // If the group type is a struct, GetValue returned a boxed copy, so the filled copy
            // must be set back or the popup keeps blank parts.
            group.SetValue(prefab, part);
        }
        // Loaded by name with the garage as parent; the popup is open only after Host.Step.
        garage.AssetsLoader.Load("SettingsPopup", garage);
        Host.Step();
        return Prefabs.Open<SettingsPopup>();
    }

    static T Part<T>(SettingsPopup popup, string group, string part = "value")
    {
        // Reads the popup field named group plus Structure, then the named public field inside it;
        // a wrong name makes GetField return null and the call throw.
        object parts = Prefabs.Get<object>(popup, group + "Structure");
        return (T)parts.GetType().GetField(part).GetValue(parts);
    }

    static string Label(SettingsPopup popup, string group, string part = "value") { return Part<Text>(popup, group, part).text; }

    [Fact]
    public void SettingsShowTheStoredValuesAndEachArrowWritesItsSetting()
    {
        GarageInterface garage = Prefabs.StartGame();
        SettingsManager settings = Singleton<GameManager>.Instance.SettingsManager;
        settings.Metric = Metrics.Imperial;
        settings.SoundVolume = 0.3f;
        SettingsPopup popup = Open(garage);
        Assert.Equal("MPH", Label(popup, "units"));
        Assert.Equal("UNITS", Label(popup, "units", "title"));
        Assert.Equal("HIGH", Label(popup, "graphics"));
        Assert.Equal("Tilt", Part<Image>(popup, "steering", "valueImage").sprite.name);
        Assert.Equal(0.3f, Part<Slider>(popup, "volume", "slider").value);

        // Each arrow steps once from the stored or default value: Imperial goes right to Knots,
        // Tilt needs two right steps to reach Arrows, and HIGH goes left to MEDIUM.
        Prefabs.Tap(popup, "RightArrowUnitsButton");
        Prefabs.Tap(popup, "RightArrowSteeringButton");
        Prefabs.Tap(popup, "RightArrowSteeringButton");
        Prefabs.Tap(popup, "LeftArrowGraphicsButton");
        Prefabs.Tap(popup, "RightArrowResolutionButton");
        Prefabs.Tap(popup, "RightArrowControlTypeButton");
        Part<Slider>(popup, "tiltSensivity", "slider").value = 0.9f;

        Assert.Equal("KNOTS", Label(popup, "units"));
        Assert.Equal("Arrows", Part<Image>(popup, "steering", "valueImage").sprite.name);
        Assert.Equal("MEDIUM", Label(popup, "graphics"));
        Assert.Equal("LOW", Label(popup, "resolution"));
        Assert.Equal("SIMULATION", Label(popup, "controlType"));
        // A fresh SettingsManager reads the stored values, so these checks show that each arrow
        // and the slider saved at once, before the popup is closed.
        SettingsManager saved = new SettingsManager();
        Assert.Equal(Metrics.Knots, saved.Metric);
        Assert.Equal(InputOptions.Arrows, saved.SelectedInput);
        Assert.Equal(QualityLevel.Medium, saved.QualityLevel);
        Assert.Equal(QualityLevel.Low, saved.ResolutionLevel);
        Assert.Equal(GeneralControlType.Simulation, saved.SelectedControlType);
        Assert.Equal(0.9f, saved.TiltSensitivity);

        Prefabs.Tap(popup, "CloseButton");
        Assert.Null(Prefabs.Open<SettingsPopup>());
    }

    [Fact]
    public void UnitsWrapAtBothEnds()
    {
        SettingsPopup popup = Open(Prefabs.StartGame());
        // Units cycle Metric, Imperial, Knots: left from the default KMH wraps to KNOTS, right
        // from KNOTS wraps back to KMH, and that value is saved too.
        Prefabs.Tap(popup, "LeftArrowUnitsButton");
        Assert.Equal("KNOTS", Label(popup, "units"));
        Prefabs.Tap(popup, "RightArrowUnitsButton");
        Assert.Equal("KMH", Label(popup, "units"));
        Assert.Equal(Metrics.Metric, new SettingsManager().Metric);
    }

    [Fact]
    public void LanguageArrowTurnsEveryLabelToTheNewLanguage()
    {
        SettingsPopup popup = Open(Prefabs.StartGame());
        Prefabs.Tap(popup, "RightArrowLanguageButton");
        Assert.Equal(SuportedLanguages.FR, Singleton<GameManager>.Instance.SettingsManager.Language);
        Assert.Equal("FR", Part<Image>(popup, "language", "flagHolder").sprite.name);
        Assert.Equal("RÉGLAGES", Prefabs.Text(popup, "titleText"));
        Assert.Equal("UNITÉS", Label(popup, "units", "title"));
        Assert.Equal("LANGUE", Label(popup, "language", "title"));
        Assert.Equal("HAUTE", Label(popup, "graphics"));
    }
}
