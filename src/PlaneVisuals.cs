using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The look of a plane model: paint, texts, lights, gear, propellers, fires, trails, interior, name tag.
/// </summary>
public class PlaneVisuals : MonoBehaviour
{
    public Renderer bodyColor;
    public TextMeshPro leftWingText;
    public TextMeshPro rightWingText;
    public TextMeshPro bodyLeftText;
    public TextMeshPro bodyRightText;
    public TextMeshPro tailLeftText;
    public TextMeshPro tailRightText;
    public GameObject planeShadow;
    public PlaneSounds planeSounds;
    public ParticleSystem[] tireSmoke;

    [SerializeField] private GameObject interior;
    [SerializeField] private GameObject landingGear;
    [SerializeField] private GameObject leftJetFire;
    [SerializeField] private GameObject rightJetFire;
    [SerializeField] private TextMeshPro multiplayerName;
    [SerializeField] private GameObject[] lights = new GameObject[0];
    [SerializeField] private GameObject[] jetTrails = new GameObject[0];
    [SerializeField] private Transform[] propellers = new Transform[0];

    /// <summary>
    /// Above this altitude the jet trails show.
    /// </summary>
    private const int trailAltitude = 3000;

    private List<WheelCollider> wheelColliders = new List<WheelCollider>();
    private float rpm;
    private bool landingGearStatus;

    public void Initialize(UpgradeVisual upgradeVisual, float minRPM, float maxRPM, bool landingGear)
    {
        rpm = minRPM;
        UpdateVisualUpgrades(upgradeVisual);
        UpdateLandingTrain(landingGear);
    }

    /// <summary>
    /// A model standing still for show: gear down, lights, fires, trails and name tag off.
    /// </summary>
    public void PreparePlaneToShow()
    {
        UpdateLandingTrain(true);
        TurnOnLights(false);
        HideJetFire();
        HideJetTrail();
        HideMultiplayername();
    }

    /// <summary>
    /// Paints the body materials in order and writes the texts (body and tail ones on both sides).
    /// </summary>
    public void UpdateVisualUpgrades(UpgradeVisual upgradeVisual)
    {
        if (upgradeVisual == null)
        {
            return;
        }
        Material[] materials = bodyColor.materials;
        for (int i = 0; i < materials.Length && i < upgradeVisual.bodyColors.Count; i++)
        {
            materials[i].SetColor("_Color", ToColor(upgradeVisual.bodyColors[i]));
        }
        SetText(leftWingText, upgradeVisual.textLeftText, upgradeVisual.textLeftColor);
        SetText(rightWingText, upgradeVisual.textRightText, upgradeVisual.textRightColor);
        SetText(bodyLeftText, upgradeVisual.bodyText, upgradeVisual.bodyTextColor);
        SetText(bodyRightText, upgradeVisual.bodyText, upgradeVisual.bodyTextColor);
        SetText(tailLeftText, upgradeVisual.tailText, upgradeVisual.tailTextColor);
        SetText(tailRightText, upgradeVisual.tailText, upgradeVisual.tailTextColor);
    }

    // Some models have no body or tail text on their left side.
    private void SetText(TextMeshPro textMesh, string text, CustomColor color)
    {
        if (textMesh != null)
        {
            textMesh.text = text;
            textMesh.color = ToColor(color);
        }
    }

    private Color ToColor(CustomColor color)
    {
        return new Color(color.r, color.g, color.b, color.a);
    }

    /// <summary>
    /// Called every physics step of the flight with the plane's state.
    /// </summary>
    public void UpdateVisuals(InputProperties input, float rpm, bool landingGear, bool landDrive, float altitude, float forwardSpeed, int damageSide)
    {
        UpdatePropellars(rpm);
        UpdateLandingTrain(landingGear);
        TurnOnLights(input.lightsOn);
        leftJetFire.SetActive(damageSide == -1);
        rightJetFire.SetActive(damageSide == 1);
        for (int i = 0; i < jetTrails.Length; i++)
        {
            jetTrails[i].SetActive(altitude > trailAltitude);
        }
        planeSounds.EngineLoopSound(input.engineOn, rpm);
    }

    /// <summary>
    /// Turns the propellers by rpm revolutions a minute.
    /// </summary>
    public void UpdatePropellars(float rpm)
    {
        this.rpm = rpm;
        for (int i = 0; i < propellers.Length; i++)
        {
            Vector3 angles = propellers[i].localEulerAngles;
            propellers[i].localEulerAngles = new Vector3(angles.x, angles.y, angles.z + rpm * 6f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Shows or hides the landing gear; its wheel colliders touch the ground only while it is down.
    /// </summary>
    public void UpdateLandingTrain(bool status)
    {
        landingGearStatus = status;
        landingGear.SetActive(status);
        for (int i = 0; i < wheelColliders.Count; i++)
        {
            wheelColliders[i].enabled = status;
        }
    }

    public void SetColliders(AxleInfo wheel)
    {
        wheelColliders.Add(wheel.collider);
    }

    public float GetRPM()
    {
        return rpm;
    }

    public bool GetLandingGearStatus()
    {
        return landingGearStatus;
    }

    public void TurnOnLights(bool on)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].SetActive(on);
        }
    }

    public void ActivateInterior(bool b)
    {
        interior.SetActive(b);
    }

    public void HideJetFire()
    {
        leftJetFire.SetActive(false);
        rightJetFire.SetActive(false);
    }

    public void ShowLeftJetFire()
    {
        leftJetFire.SetActive(true);
    }

    public void ShowRightJetFire()
    {
        rightJetFire.SetActive(true);
    }

    public void HideJetTrail()
    {
        for (int i = 0; i < jetTrails.Length; i++)
        {
            jetTrails[i].SetActive(false);
        }
    }

    /// <summary>
    /// Levels the model (no pitch or bank), keeping its heading.
    /// </summary>
    public void RotatePlane()
    {
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
    }

    public void SetMultiplayerName(string name)
    {
        multiplayerName.text = name;
        multiplayerName.gameObject.SetActive(true);
    }

    public void HideMultiplayername()
    {
        multiplayerName.gameObject.SetActive(false);
    }
}
