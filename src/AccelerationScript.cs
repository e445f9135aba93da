using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Throttle lever. Dragging it up or down moves it along its travel and sets the throttle the level
/// reads, from 0 at the bottom to 1 at the top; drags are ignored while input is disabled.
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
            throttle = Mathf.Clamp01(throttle + eventData.delta.y / leverTravel);
            transform.localPosition = bottomPosition + new Vector3(0, throttle * leverTravel, 0);
        }
    }
}
