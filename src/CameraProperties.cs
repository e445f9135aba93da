/*
 * Editor asset of camera tuning values: exterior distance, height, angle, zoom and rotation
 * limits, plus interior look limits.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Camera", menuName = "Properties/Camera", order = 3)]
public class CameraProperties : ScriptableObject
{
	[Header("Exterior")]
	public float distance = 1.2f;
	public float height = 0.45f;
	public float xAngle = 15f;
	public float maxZoomIn = 0.09f;
	public float maxZoomOut = -0.6f;
	public float rotateAroundXLimit = 70f;
	public float clippingPlanes = 1.8f;
	public float rotateAroundXLimitLinecast = 1.15f;
	
	[Header("Interior")]
	public float upLimit = -44f;
	public float downLimit = 34f;
	public float leftLimit = -45f;
	public float rightLimit = 28f;
}
