/*
 * A ScriptableObject asset type, created from the Properties/Plane menu, that holds one plane's
 * engine, flight and ground tuning as plain public fields with defaults, so each plane can have
 * its own asset.
 */
using UnityEngine;

/// <summary>
/// Per-plane flight tuning read by PlaneEngine (speeds in km/h).
/// </summary>
[CreateAssetMenu(fileName = "Plane", menuName = "Properties/Plane", order = 2)]
public class PlaneProperties : ScriptableObject
{
	[Header("Engine")]
	public float maxEnginePower = 2000f;
	public float maxWheelPower = 100f;
	public float maxBrakePower = 4f;
	public float accelerationSpeed = 4f;

	[Header("Flight")]
	public float stallSpeed = 150f;
	public float cruiseSpeed = 400f;
	public float liftCoef = 20f;
	public float bankedTurnEffect = 1f;
	public float landingGearDrag = 0.5f;
	public float rotationXPower = 2f;
	public float rotationYPower = 1f;
	public float rotationZPower = 3f;

	[Header("Ground")]
	public float maxSteerAngle = 30f;
}
