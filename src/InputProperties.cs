using UnityEngine;

/// <summary>
/// The pilot's input for one physics step; rotations -1 to 1 (rotationX &gt; 0 raises the nose).
/// </summary>
public class InputProperties
{
    /// <summary>
    /// Tilt input at sensitivity 1: a tilt of a quarter of g gives full deflection.
    /// </summary>
    private const float tiltScale = 4f;

    public float rotationX;
    public float rotationY;
    public float rotationZ;
    public float accelerationPercent;
    public bool engineOn;
    public bool lightsOn;
    public bool landingGear = true;
    public bool brake;
    public bool seatBeltOn;

    // Arrow buttons held down.
    private bool up, down, left, right;

    public InputProperties()
    {
    }

    public InputProperties(InputProperties other)
    {
        rotationX = other.rotationX;
        rotationY = other.rotationY;
        rotationZ = other.rotationZ;
        accelerationPercent = other.accelerationPercent;
        engineOn = other.engineOn;
        lightsOn = other.lightsOn;
        landingGear = other.landingGear;
        brake = other.brake;
        seatBeltOn = other.seatBeltOn;
    }

    /// <summary>
    /// A tap on a switch of the flight screen flips it.
    /// </summary>
    public void ButtonClicked(string buttonName)
    {
        switch (buttonName)
        {
            case "EngineButton":
                engineOn = !engineOn;
                break;
            case "LightsButton":
                lightsOn = !lightsOn;
                break;
            case "LandingGearButton":
                landingGear = !landingGear;
                break;
            case "SeatBeltButton":
                seatBeltOn = !seatBeltOn;
                break;
        }
    }

    /// <summary>
    /// The brake and the arrows act while they are held.
    /// </summary>
    public void ButtonHeld(string buttonName, bool held)
    {
        switch (buttonName)
        {
            case "BrakeButton":
                brake = held;
                break;
            case "UpButton":
                up = held;
                break;
            case "DownButton":
                down = held;
                break;
            case "LeftButton":
                left = held;
                break;
            case "RightButton":
                right = held;
                break;
        }
    }

    /// <summary>
    /// The throttle, and pitch and roll for Tilt (z from the calibrated origin, y) or Arrows.
    /// </summary>
    public void ReadControls(float throttle, InputOptions option, float tiltOrigin, float tiltSensitivity)
    {
        accelerationPercent = throttle;
        rotationX = 0;
        rotationZ = 0;
        if (option == InputOptions.Tilt)
        {
            rotationX = Mathf.Clamp((tiltOrigin - Input.acceleration.z) * tiltScale * tiltSensitivity, -1, 1);
            rotationZ = Mathf.Clamp(-Input.acceleration.y * tiltScale * tiltSensitivity, -1, 1);
        }
        else if (option == InputOptions.Arrows)
        {
            rotationX = (up ? 1 : 0) - (down ? 1 : 0);
            rotationZ = (right ? 1 : 0) - (left ? 1 : 0);
        }
    }
}
