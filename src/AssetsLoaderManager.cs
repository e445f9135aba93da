using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens screens (Resources/Interfaces) and popups (Resources/Popups) over their parent screen.
/// </summary>
public class AssetsLoaderManager : MonoBehaviour
{
    public static event UnityAction onMiddleTransitionReached;
    public static event UnityAction onInterfaceWasLoaded;
    public static event UnityAction<string> onPopupWasClosed;

    /// <summary>
    /// Skips the wait for the next screen's transition once: it is reported loaded at once.
    /// </summary>
    public static bool stopAnimation;

    private GameObject currentInterface;
    /// <summary>
    /// Open popups, the last one on top.
    /// </summary>
    private List<GenericPopup> popups = new List<GenericPopup>();

    public static void TriggerPopupWasClosedEvent(string name)
    {
        if (onPopupWasClosed != null)
            onPopupWasClosed(name);
    }

    /// <summary>
    /// Opens a popup; PopupNames.ParentPopup closes the top popup back to what lies under it.
    /// </summary>
    public void Load(string popupName, GenericInterfaceController parent = null)
    {
        if (popupName == PopupNames.ParentPopup.ToString())
        {
            GenericPopup top = GetTopPopup();
            if (top != null)
                top.ClosePopup();
            return;
        }

        GameObject prefab = Resources.Load<GameObject>("Popups/" + popupName);
        if (prefab == null)
        {
            Debug.Log("Missing prefab Popups/" + popupName);
            return;
        }
        if (parent == null)
        {
            parent = GetCurrentInterface().GetComponent<GenericInterfaceController>();
        }
        GameObject popupObject = Instantiate(prefab, parent.transform);
        popupObject.name = popupName;
        GenericPopup popup = popupObject.GetComponent<GenericPopup>();
        popup.parent = parent;
        popups.Add(popup);
        parent.PopupIsActive(popup);
    }

    /// <summary>
    /// Replaces the current screen. The bool tells whether the screen belongs to a multiplayer game.
    /// </summary>
    public void Load(string interfaceName, LoadingType loadingType, InterfaceLoadingType interfaceLoadingType, bool multiplayer = false)
    {
        LoadInterface(null, interfaceName, multiplayer);
    }

    /// <summary>
    /// Loads the scene, then its screen.
    /// </summary>
    public void Load(string sceneName, string interfaceName, InterfaceLoadingType interfaceLoadingType = InterfaceLoadingType.UseLoadingScreen, bool multiplayer = false)
    {
        LoadInterface(sceneName, interfaceName, multiplayer);
    }

    /// <summary>
    /// The device back key goes to the current screen while it takes clicks.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && GetCurrentInterface() != null)
        {
            GenericInterfaceController screen = currentInterface.GetComponent<GenericInterfaceController>();
            if (screen.buttonsAreEnabled && !screen.popUpIsActive)
            {
                screen.BackButtonPresssed();
            }
        }
    }

    public GameObject GetCurrentInterface()
    {
        // A screen the scene holds itself was not opened here; it is found the first time it is asked for.
        if (currentInterface == null)
        {
            GenericInterfaceController screen = FindObjectOfType<GenericInterfaceController>();
            if (screen != null)
                currentInterface = screen.gameObject;
        }
        return currentInterface;
    }

    internal GenericPopup GetTopPopup()
    {
        popups.RemoveAll(popup => popup == null);
        return popups.Count > 0 ? popups[popups.Count - 1] : null;
    }

    internal bool HasPopupOver(GenericInterfaceController screen)
    {
        popups.RemoveAll(popup => popup == null);
        return popups.Exists(popup => popup.parent == screen);
    }

    internal void RemovePopup(GenericPopup popup)
    {
        popups.Remove(popup);
    }

    private void LoadInterface(string sceneName, string interfaceName, bool multiplayer)
    {
        GameObject prefab = Resources.Load<GameObject>("Interfaces/" + interfaceName);
        if (prefab == null)
        {
            Debug.Log("Missing prefab Interfaces/" + interfaceName);
            return;
        }

        GameManager.multiplayer = multiplayer;
        if (sceneName != null)
        {
            SceneManager.LoadScene(sceneName);
        }
        if (onMiddleTransitionReached != null)
            onMiddleTransitionReached();

        if (currentInterface != null)
            Destroy(currentInterface);
        popups.Clear();
        currentInterface = Instantiate(prefab);
        currentInterface.name = interfaceName;

        if (stopAnimation)
        {
            stopAnimation = false;
            TriggerInterfaceWasLoaded();
        }
        else
        {
            StartCoroutine(InterfaceWasLoadedNextFrame());
        }
    }

    /// <summary>
    /// The transition ends one frame later, after the new screen has run Start.
    /// </summary>
    private IEnumerator InterfaceWasLoadedNextFrame()
    {
        yield return null;
        TriggerInterfaceWasLoaded();
    }

    private void TriggerInterfaceWasLoaded()
    {
        if (onInterfaceWasLoaded != null)
            onInterfaceWasLoaded();
    }
}
