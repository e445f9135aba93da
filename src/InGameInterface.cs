using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single-player flight screen: the mission choice and the blinking seat-belt prompt.
/// </summary>
public class InGameInterface : GenericInterfaceController
{
    [SerializeField]
    private Image seatBeltImage;

    public delegate void ShowText(string txt, int priority, SoundNames name, int stars);
    public static event ShowText onShowText;

    public static void TriggerShowTextEvent(string txt, int priority, SoundNames name, int stars)
    {
        if (onShowText != null)
            onShowText(txt, priority, name, stars);
    }

    public void SelectMission()
    {
        AssetsLoader.Load(PopupNames.SelectMissionPopup.ToString(), this);
    }

    public void StartBlinking(ClippingType type)
    {
        switch (type)
        {
            case ClippingType.SeatBeltBlinking:
                StopCoroutine(type.ToString());
                StartCoroutine(type.ToString());
                break;
        }
    }

    /// <summary>
    /// Blinks twice a second until the seat belt is fastened, then stays shown.
    /// </summary>
    private IEnumerator SeatBeltBlinking()
    {
        while (!Singleton<LevelManager>.Instance.planeEngine.GetSeatBeltStatus())
        {
            seatBeltImage.enabled = !seatBeltImage.enabled;
            yield return new WaitForSeconds(0.25f);
        }
        seatBeltImage.enabled = true;
    }
}
