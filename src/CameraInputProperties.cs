using UnityEngine;

/// <summary>
/// Camera input of one frame: rotateCamera.x turns the camera up and down, rotateCamera.y around;
/// zoomCamera is positive when the fingers close in.
/// </summary>
public class CameraInputProperties
{
    public Vector2 rotateCamera;
    public float zoomCamera;
}
