using UnityEngine;

/// <summary>
/// Base of every screen: it takes clicks on its own buttons while enabled and no popup is open.
/// </summary>
public class GenericInterfaceController : MonoBehaviour
{
    public bool buttonsAreEnabled;
    public bool popUpIsActive;

    public GameStatusTracker GameStatus
    {
        get { return Singleton<GameManager>.Instance.GameStatus; }
    }

    public AssetsLoaderManager AssetsLoader
    {
        get { return Singleton<GameManager>.Instance.AssetsLoader; }
    }

    public SoundLoader SoundLoader
    {
        get { return Singleton<GameManager>.Instance.SoundLoader; }
    }

    /// <summary>
    /// Buttons stay disabled until the loader reports the screen as loaded.
    /// </summary>
    public virtual void Awake()
    {
        AssetsLoaderManager.onInterfaceWasLoaded += AllWasLoaded;
    }

    public virtual void Start()
    {
        UserInputManager.onButtonClick += UserInputManager_onButtonClick;
    }

    public virtual void AllWasLoaded()
    {
        AssetsLoaderManager.onInterfaceWasLoaded -= AllWasLoaded;
        EnableButtons();
    }

    /// <summary>
    /// Hook for the device back key; screens that leave on it override this.
    /// </summary>
    public virtual void BackButtonPresssed()
    {
    }

    public virtual void DisableButtons()
    {
        buttonsAreEnabled = false;
    }

    public virtual void EnableButtons()
    {
        buttonsAreEnabled = true;
    }

    /// <summary>
    /// Hook for the screen's buttons; each screen matches them by GameObject name.
    /// </summary>
    public virtual void PerformClickActions(GameObject button, int id)
    {
    }

    /// <summary>
    /// A popup opened over this screen: its buttons stop reacting until the popup closes.
    /// </summary>
    public virtual void PopupIsActive(GenericPopup popupScript)
    {
        popUpIsActive = true;
        DisableButtons();
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
        AssetsLoaderManager.onPopupWasClosed += PopupWasClosed;
    }

    public virtual void PopupWasClosed(string name)
    {
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
        popUpIsActive = false;
        EnableButtons();
    }

    private void UserInputManager_onButtonClick(GameObject button, int pointerId, int clickCount)
    {
        // Popups are children of their screen, so a popup's button is excluded here as well.
        if (buttonsAreEnabled && !popUpIsActive && button.transform.IsChildOf(transform) && button.GetComponentInParent<GenericPopup>() == null)
        {
            PerformClickActions(button, pointerId);
        }
    }

    /// <summary>
    /// The events are static, so every subscription is removed here.
    /// </summary>
    public virtual void OnDestroy()
    {
        UserInputManager.onButtonClick -= UserInputManager_onButtonClick;
        AssetsLoaderManager.onInterfaceWasLoaded -= AllWasLoaded;
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
    }
}
