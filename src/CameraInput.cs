using UnityEngine;

/// <summary>
/// Camera gestures of the frame: one finger turns the camera, two fingers pinch to zoom.
/// </summary>
public class CameraInput
{
    private const float zoomPerPixel = 0.002f;

    private CameraInputProperties cameraInputProperties = new CameraInputProperties();

    public CameraInputProperties GetCameraInput()
    {
        cameraInputProperties.rotateCamera = Vector2.zero;
        cameraInputProperties.zoomCamera = 0;

        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 delta = Input.GetTouch(0).deltaPosition;
            cameraInputProperties.rotateCamera = new Vector2(delta.y, delta.x);
        }
        else if (Input.touchCount == 2)
        {
            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);
            float distance = (first.position - second.position).magnitude;
            float oldDistance = (first.position - first.deltaPosition - second.position + second.deltaPosition).magnitude;
            // Fingers closing in give a positive value, which zooms out.
            cameraInputProperties.zoomCamera = (oldDistance - distance) * zoomPerPixel;
        }
        return cameraInputProperties;
    }
}
