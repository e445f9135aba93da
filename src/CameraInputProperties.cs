using UnityEngine;

/// <summary>
/// Camera input of one frame: rotateCamera.x pitches, .y turns; zoomCamera &gt; 0 when fingers close in.
/// </summary>
public class CameraInputProperties
{
    public Vector2 rotateCamera;
    public float zoomCamera;
}
