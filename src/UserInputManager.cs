/*
 * Static events carry button pointer input to any subscriber. A button calls the matching Trigger
 * method, which raises its event with the button's object, the pointer id and, for clicks, the
 * click count.
 */
using UnityEngine;

/// <summary>
/// Relays MyButton's pointer events to the screens, popups and the level.
/// </summary>
public static class UserInputManager
{
    public delegate void ButtonClick(GameObject button, int pointerId, int clickCount);
    public static event ButtonClick onButtonClick;

    public delegate void ButtonPointer(GameObject button, int pointerId);
    public static event ButtonPointer onButtonDown;
    public static event ButtonPointer onButtonUp;

    public static void TriggerButtonClickEvent(GameObject button, int pointerId, int clickCount)
    {
        // Raising an event with no subscribers would throw a NullReferenceException, so each
        // trigger checks for null first.
        if (onButtonClick != null)
            onButtonClick(button, pointerId, clickCount);
    }

    public static void TriggerButtonDownEvent(GameObject button, int pointerId)
    {
        if (onButtonDown != null)
            onButtonDown(button, pointerId);
    }

    public static void TriggerButtonUpEvent(GameObject button, int pointerId)
    {
        if (onButtonUp != null)
            onButtonUp(button, pointerId);
    }
}
