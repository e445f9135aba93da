/*
 * Asset with garage camera settings: a default framing, one per wing, tail and body text, plus
 * look-at height, height cap and field of view.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GarageCamera", menuName = "Properties/Garage Camera", order = 4)]
public class CameraGarageProperties : ScriptableObject
{
    public CircleCameraValue defaultValues;
    public CircleCameraValue rightWingText;
    public CircleCameraValue leftWingText;
    public CircleCameraValue tailText;
    public CircleCameraValue bodyText;
    public float lookAtHeight;
    public float maxHeightCameraOnX = 15f;
    public float fieldOfView = 60;
}
