using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every popup: only the top open popup takes clicks, while enabled.
/// </summary>
public class GenericPopup : MonoBehaviour
{
    public GenericInterfaceController parent;

    private bool buttonsAreEnabled = true;

    public GameStatusTracker GameStatus
    {
        get { return Singleton<GameManager>.Instance.GameStatus; }
    }

    public AssetsLoaderManager AssetsLoader
    {
        get { return Singleton<GameManager>.Instance.AssetsLoader; }
    }

    public SettingsManager SettingsManager
    {
        get { return Singleton<GameManager>.Instance.SettingsManager; }
    }

    public virtual void Start()
    {
        UserInputManager.onButtonClick += UserInputManager_onButtonClick;
    }

    /// <summary>
    /// Hook for the popup's buttons; each popup matches them by GameObject name.
    /// </summary>
    public virtual void PerformClickActionsPopup(GameObject button, int id)
    {
    }

    public virtual void ClosePopup(bool _enableInterface = true, UnityAction actionWhenPopupCLoses = null)
    {
        DestroyPopup();
    }

    /// <summary>
    /// The popup stays open and visible but its buttons stop reacting, e.g. while a purchase runs.
    /// </summary>
    public virtual void DisablePopup()
    {
        buttonsAreEnabled = false;
    }

    public virtual void EnablePopup()
    {
        buttonsAreEnabled = true;
    }

    /// <summary>
    /// Closes the popup; the parent screen hears PopupWasClosed once no other popup is open over it.
    /// </summary>
    public virtual void DestroyPopup()
    {
        AssetsLoader.RemovePopup(this);
        Destroy(gameObject);
        if (!AssetsLoader.HasPopupOver(parent))
        {
            AssetsLoaderManager.TriggerPopupWasClosedEvent(name);
        }
    }

    private void UserInputManager_onButtonClick(GameObject button, int pointerId, int clickCount)
    {
        if (buttonsAreEnabled && button.transform.IsChildOf(transform) && AssetsLoader.GetTopPopup() == this)
        {
            PerformClickActionsPopup(button, pointerId);
        }
    }

    public virtual void OnDestroy()
    {
        UserInputManager.onButtonClick -= UserInputManager_onButtonClick;
    }
}
