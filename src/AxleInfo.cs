using UnityEngine;

/// <summary>
/// One wheel of the plane: its collider, whether it drives or steers (inverse steers the other
/// way) and where it sits.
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
