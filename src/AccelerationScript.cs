/*
 * Turns vertical drags into a throttle from 0 to 1 and raises the lever from its Awake position by
 * throttle times leverTravel. DisableInput freezes both the value and the lever until EnableInput.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Throttle lever: a drag sets the throttle from 0 (bottom) to 1 (top) while input is enabled.
/// </summary>
public class AccelerationScript : MonoBehaviour, IDragHandler
{
    private const float leverTravel = 200f;

    private bool inputEnabled = true;
    private float throttle;
    private Vector3 bottomPosition;

    public float Throttle
    {
        get { return throttle; }
    }

    void Awake()
    {
        bottomPosition = transform.localPosition;
    }

    public void EnableInput()
    {
        inputEnabled = true;
    }

    public void DisableInput()
    {
        inputEnabled = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (inputEnabled)
        {
            // leverTravel is both the drag divisor and the lever's height. From 0.9, a 100-pixel
            // upward drag gives 0.9 + 0.5 = 1.4, which is clamped to 1, putting the lever 200
            // units above the bottom.
            throttle = Mathf.Clamp01(throttle + eventData.delta.y / leverTravel);
            transform.localPosition = bottomPosition + new Vector3(0, throttle * leverTravel, 0);
        }
    }
}
