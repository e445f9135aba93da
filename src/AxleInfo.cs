using UnityEngine;

/// <summary>
/// One wheel of the plane; inverse steers the other way.
/// </summary>
[System.Serializable]
public class AxleInfo
{
    public WheelCollider collider;
    public bool motor;
    public bool steering;
    public bool inverse;
    public Wheels wheelPosition;
}
