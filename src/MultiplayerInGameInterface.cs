/*
 * Runs the multiplayer flight HUD. Initialize sets up the radar, the instrument display, chat and
 * a top banner, and subscribes to InGameInterface.onShowText; OnDestroy removes that subscription.
 * Each frame the game feeds plane state into UpdateInterface, which refreshes the acceleration
 * lights, the speed and altitude readouts and the on/off indicators, while Update drives the radar
 * and double-tap camera resets. UpdateGoText runs the start countdown and sets canGO, which
 * MakeActions needs before it resumes the game or enables buttons. Popups are loaded through
 * AssetsLoader and report back through AllWasLoaded and PopupWasClosed, which both route into
 * MakeActions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultiplayerInGameInterface : GenericInterfaceController
{  
    [SerializeField]
    internal DisplayManager displayManager;
    [SerializeField]
    internal Sprite[] supportedColors;

    /// <summary>
    /// On-screen control groups for each touch input mode; DisableAllButtons hides all three groups
    /// before one group is shown again.
    /// </summary>
    [SerializeField]
    private GameObject[] arrowsButtons;
    [SerializeField]
    private GameObject[] tiltButtons;
    [SerializeField]
    private GameObject[] joystickButtons;

    [SerializeField]
    private GameObject chatHolder;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text chatText;
    [SerializeField]
    private Text inGameText;

    [SerializeField]
    private MultiplayerRadarManager radarManager;


    [SerializeField]
    private GameObject accBgNormal;
    [SerializeField]
    private GameObject accBgSimulation4Engines;
    [SerializeField]
    private GameObject accBgSimulation2Engines;



    [SerializeField]
    private GameObject accButtonNormal;
    [SerializeField]
    private GameObject accButton2Engines;
    [SerializeField]
    private GameObject accButton4Engines;

    [SerializeField]
    private GameObject messageBox;
    [SerializeField]
    private Transform starsHolder;

    /// <summary>
    /// Engine light images. Outside simulation mode only mainEngineLight is repainted; in
    /// simulation mode all four arrays get the same sprite.
    /// </summary>
    [SerializeField]
    Image[] mainEngineLight;
    [SerializeField]
    Image[] secondEngineLight;
    [SerializeField]
    Image[] thirdEngineLight;
    [SerializeField]
    Image[] forthEngineLight;


    /// <summary>
    /// Both arrays are indexed by driving phase: 0 for AirportDriving, 1 for Landing, 2 for any
    /// other phase, so each needs at least three entries.
    /// </summary>
    [SerializeField]
    Sprite[] accelerationSprites;
    [SerializeField]
    Sprite[] accelerationSimulationSprites;

    [SerializeField]
    Image lightsOnImage;
    [SerializeField]
    Image landingOnImage;
    [SerializeField]
    Image seatBeltOnImage;

    /// <summary>
    /// onButton and offButton paint the lights, landing gear and seat belt indicators; emptySprite
    /// and fullSprite paint the message box stars.
    /// </summary>
    [SerializeField]
    Sprite onButton;
    [SerializeField]
    Sprite offButton;
    [SerializeField]
    Sprite emptySprite;
    [SerializeField]
    Sprite fullSprite;

    [SerializeField]
    MyButton landingGearButton;

    /// <summary>
    /// Index of the acceleration sprite last applied. It starts at -1 so the first UpdateInterface
    /// call always paints. After that, the lights are repainted only when the phase maps to a
    /// different index.
    /// </summary>
    int currentAccSprite = -1;

    [SerializeField]
    Text hSpeedText;
    [SerializeField]
    Text vSpeedText;
    [SerializeField]
    Text groundAltitudeText;
    [SerializeField]
    Text seaAltitudeText;

    [SerializeField]
    Text messageText;

    [SerializeField]
    Text hSpeed;
    [SerializeField]
    Text vSpeed;
    [SerializeField]
    Text altitude;
    [SerializeField]
    Text ground;

    [SerializeField]
    Text distanceToDestination;

    [SerializeField]
    Text cameraNumberText;

    public Text goText;

    //ChatManager instance
    ChatManager chatManager;

    //Values to control message box
    int currentPriority;

    /// <summary>
    /// When true, UpdateInterface uses accelerationSimulationSprites and all four engine light
    /// arrays.
    /// </summary>
    bool simulation;
    bool has2Engines;

    /// <summary>
    /// True while the message box is slid in. It stops a second slide-in tween when messages arrive
    /// back to back, and HideBoxMessage clears it.
    /// </summary>
    bool boxMessageActive;
	/// <summary>
	/// Copies of the last values passed to UpdateInterface.
	/// </summary>
	bool seatBeltOn;
	bool landingGearOn;

    /// <summary>
    /// While either flag is true, UpdateInterface leaves that indicator's sprite alone so a
    /// blinking coroutine can control it. StopBlinking clears the flags.
    /// </summary>
    bool seatBeltBlinkingIsActive;
    bool landingGearBlinkingActive;

    /// <summary>
    /// Set only when the countdown reaches zero. Until then MakeActions neither resumes the game
    /// nor enables buttons.
    /// </summary>
    bool canGO;

    public void Initialize()
    {
        accBgNormal.SetActive(true);
        accBgSimulation4Engines.SetActive(false);
        accBgSimulation2Engines.SetActive(false);

        // The throttle component starts with input off, so it cannot be used before EnableButtons
        // turns input on through the AccelerationScript singleton.
        accButtonNormal.AddComponent<AccelerationScript>().DisableInput();

        // Balanced by the unsubscribe in OnDestroy.
        InGameInterface.onShowText += InGameInterface_onShowText;

        radarManager.InitializeRadar(Singleton<MultiplayerLevelManager>.Instance.destination, supportedColors);

        displayManager.Initialize();
        SetupTexts();

        // Chat starts hidden. ChatManager is added at runtime and writes to both the chat text and
        // the in-game text.
        chatHolder.SetActive(false);
        chatManager = gameObject.AddComponent<ChatManager>();
        chatManager.InitializeChatManager(inputField, chatText, inGameText);

        Advertisements.Instance.ShowBanner(BannerPosition.TOP, BannerType.Banner);
    }

    public override void AllWasLoaded()
    {
        // Unsubscribes first so a later load event does not run this handler again.
        AssetsLoaderManager.onInterfaceWasLoaded -= AllWasLoaded;

        MakeActions(true);
    }

    public override void EnableButtons()
    {
        // The check happens before the base call, so acceleration input changes only when the base
        // state says buttons are currently disabled.
        if (!buttonsAreEnabled)
        {
            Singleton<AccelerationScript>.Instance.EnableInput();
        }
        base.EnableButtons();
    }

    public override void DisableButtons()
    {
        // Mirrors EnableButtons: input is switched off only while buttons are marked enabled.
        if (buttonsAreEnabled)
        {
            Singleton<AccelerationScript>.Instance.DisableInput();
        }
        base.DisableButtons();
    }

    public void UpdateGoText(float time)
    {
        // The exact comparison with zero means the caller must pass 0 to trigger GO. Any other
        // value shows its truncated integer, so 2.7 displays "2".
        if (time == 0)
        {
            goText.text = "GO!";
            canGO = true;
            // MakeActions runs after canGO is set, so this call resumes the game and enables
            // buttons, unless it first diverts to tilt calibration.
            MakeActions(true);
            // Hides the GO text one second later; Invoke looks the method up by the name HideText.
            Invoke("HideText", 1);
        }
        else
        {
            goText.text = ((int)time).ToString();
        }
    }

    void HideText()
    {
        goText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Updates plane information.
    /// </summary>
    /// <param name="speed">Speed.</param>
    /// <param name="altitude">Altitude.</param>
    /// <param name="pitch">Pitch.</param>
    /// <param name="yaw">Yaw.</param>
    /// <param name="roll">Roll.</param>
    public void UpdateDisplay(float speed, float altitude, float pitch, float yaw, float roll)
    {
        displayManager.UpdateDisplay(speed, altitude, pitch, yaw, roll);
    }

    /// <summary>
    /// Updates the game input.
    /// </summary>
    internal void UpdateInput(InputOptions input)
    {
        // Keyboard only hides the on-screen groups. An enum value not listed here leaves the
        // current buttons unchanged.
        switch (input)
        {
            case InputOptions.Keyboard:
                SetKeyboardinput();
                break;

            case InputOptions.Arrows:
                SetArowsinput();
                break;

            case InputOptions.Tilt:
                SetTiltInput();
                break;

            case InputOptions.Joystick:
                SetJoystickInput();
                break;
        }
    }


    internal void UpdateInterface(float acc, int hSpeed, int vSpeed, int altitude, int ground, bool grounded,bool landingGear,bool lightsOn, bool seatBeltOn, DrivingPhase drivingPhase, bool manualTimeScale)
    {
		// Only stored here; the indicator logic below uses the parameters directly.
		this.seatBeltOn = seatBeltOn;
		this.landingGearOn=landingGear;

        // Maps the phase to sprite index 0, 1 or 2 and repaints only when that index differs from
        // currentAccSprite. For example, calling with Landing twice repaints once.
        if (drivingPhase == DrivingPhase.AirportDriving)
        {
            if (currentAccSprite != 0)
            {
                currentAccSprite = 0;

                if (!simulation)
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSprites[0];
                    }
                }
                else
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSimulationSprites[0];
                    }

                    for(int i=0;i<secondEngineLight.Length;i++)
                    {
                        secondEngineLight[i].sprite = accelerationSimulationSprites[0];
                    }

                    for (int i = 0; i < thirdEngineLight.Length; i++)
                    {
                        thirdEngineLight[i].sprite = accelerationSimulationSprites[0];
                    }

                    for (int i = 0; i < forthEngineLight.Length; i++)
                    {
                        forthEngineLight[i].sprite = accelerationSimulationSprites[0];
                    }
                }
            }
        }
        else if (drivingPhase == DrivingPhase.Landing)
        {
            if (currentAccSprite != 1)
            {
                currentAccSprite = 1;
                if (!simulation)
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSprites[1];
                    }
                }
                else
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSimulationSprites[1];
                    }

                    for (int i = 0; i < secondEngineLight.Length; i++)
                    {
                        secondEngineLight[i].sprite = accelerationSimulationSprites[1];
                    }

                    for (int i = 0; i < thirdEngineLight.Length; i++)
                    {
                        thirdEngineLight[i].sprite = accelerationSimulationSprites[1];
                    }

                    for (int i = 0; i < forthEngineLight.Length; i++)
                    {
                        forthEngineLight[i].sprite = accelerationSimulationSprites[1];
                    }
                }
            }
        }
        else
        {
            if (currentAccSprite != 2)
            {
                currentAccSprite = 2;
                if (!simulation)
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSprites[2];
                    }
                }
                else
                {
                    for (int i = 0; i < mainEngineLight.Length; i++)
                    {
                        mainEngineLight[i].sprite = accelerationSimulationSprites[2];
                    }

                    for (int i = 0; i < secondEngineLight.Length; i++)
                    {
                        secondEngineLight[i].sprite = accelerationSimulationSprites[2];
                    }

                    for (int i = 0; i < thirdEngineLight.Length; i++)
                    {
                        thirdEngineLight[i].sprite = accelerationSimulationSprites[2];
                    }

                    for (int i = 0; i < forthEngineLight.Length; i++)
                    {
                        forthEngineLight[i].sprite = accelerationSimulationSprites[2];
                    }
                }
            }
        }


        // Values are formatted through GeneralFunctions and get the unit suffix appended.
        this.hSpeed.text = GeneralFunctions.GetSpeed(hSpeed) + GeneralFunctions.GetSpeedUnit();
        this.vSpeed.text = GeneralFunctions.GetSpeed(vSpeed) + GeneralFunctions.GetSpeedUnit();
        this.altitude.text = GeneralFunctions.GetAltitude(altitude) + GeneralFunctions.GetAltitudeUnit();
        this.ground.text = GeneralFunctions.GetAltitude(ground) + GeneralFunctions.GetAltitudeUnit();

        // The distance text comes ready-formatted from the radar manager.
        distanceToDestination.text = radarManager.GetDistanceToDestination();


        // The landing gear button can be pressed only while the plane is airborne.
        landingGearButton.interactable=!grounded;

        // Skipped while the landing gear blink runs, so the blink is not overwritten every frame.
        if (!landingGearBlinkingActive)
        {
            if (landingGear)
            {
                // Assigns the sprite only when it differs, which avoids redundant UI updates each
                // frame.
                if (landingOnImage.sprite != onButton)
                {
                    landingOnImage.sprite = onButton;
                }
            }
            else
            {
                if (landingOnImage.sprite != offButton)
                {
                    landingOnImage.sprite = offButton;
                }
            }
        }

        if (!seatBeltBlinkingIsActive)
        {
            if (seatBeltOn)
            {
                if (seatBeltOnImage.sprite != onButton)
                {
                    seatBeltOnImage.sprite = onButton;
                }
            }
            else
            {
                if (seatBeltOnImage.sprite != offButton)
                {
                    seatBeltOnImage.sprite = offButton;
                }
            }
        }

        // The lights indicator has no blinking guard and always follows lightsOn.
        if (lightsOn)
        {
            if (lightsOnImage.sprite != onButton)
            {
                lightsOnImage.sprite = onButton;
            }
        }
        else
        {
            if (lightsOnImage.sprite != offButton)
            {
                lightsOnImage.sprite = offButton;
            }
        }
    }


    /// <summary>
    /// Sets the joystick input.
    /// </summary>
    void SetJoystickInput()
    {
        // Each Set*Input method hides every group first, so exactly one group, or none for
        // keyboard, ends up visible.
        DisableAllButtons();

        for (int i = 0; i < joystickButtons.Length; i++)
        {
            joystickButtons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Sets the tilt input.
    /// </summary>
    void SetTiltInput()
    {
        DisableAllButtons();

        for (int i = 0; i < tiltButtons.Length; i++)
        {
            tiltButtons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Sets the arows input.
    /// </summary>
    void SetArowsinput()
    {
        DisableAllButtons();

        for (int i = 0; i < arrowsButtons.Length; i++)
        {
            arrowsButtons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Sets the keyboard input.
    /// </summary>
    void SetKeyboardinput()
    {
        DisableAllButtons();
    }

    /// <summary>
    /// Disables the all control inputs.
    /// </summary>
    void DisableAllButtons()
    {
        for (int i = 0; i < arrowsButtons.Length; i++)
        {
            arrowsButtons[i].SetActive(false);
        }

        for (int i = 0; i < tiltButtons.Length; i++)
        {
            tiltButtons[i].SetActive(false);
        }

        for (int i = 0; i < joystickButtons.Length; i++)
        {
            joystickButtons[i].SetActive(false);
        }
    }

    void SetupTexts()
    {
        // Both labels share one localized speed word and differ only in the H- or V- prefix.
        hSpeedText.text = "H-" + TextLoaderManager.GetText(TextIds.Speed.ToString(), true);
        vSpeedText.text = "V-" + TextLoaderManager.GetText(TextIds.Speed.ToString(), true);

        groundAltitudeText.text = TextLoaderManager.GetText(TextIds.Ground.ToString(), true);
        seaAltitudeText.text = TextLoaderManager.GetText(TextIds.SeaLevel.ToString(), true);
    }

    /// <summary>
    /// A message is shown only if its priority is at least the current one, so equal priority
    /// replaces the visible text and lower priority is dropped until HideBoxMessage resets
    /// currentPriority to 0.
    /// </summary>
    void InGameInterface_onShowText(string txt, int priority, SoundNames name, int stars)
    {
        //Show message box parameters
        if (priority >= currentPriority)
        {
            //activate stars
            if (stars == 0)
            {
                starsHolder.gameObject.SetActive(false);
            }
            else
            {
                starsHolder.gameObject.SetActive(true);

               


                // Fills the first stars children, capped at the child count. For example, with
                // stars 2 and three children, children 0 and 1 become full and child 2 becomes
                // empty.
                for (int i = 0; i < stars && i < starsHolder.childCount; i++)
                {
                    starsHolder.GetChild(i).GetComponent<Image>().sprite = fullSprite;
                }

                // Starting at stars means that when stars is at least the child count, no child is
                // emptied.
                for (int i = stars; i < starsHolder.childCount; i++)
                {
                    starsHolder.GetChild(i).GetComponent<Image>().sprite = emptySprite;
                }
            }

            currentPriority = priority;

            StopCoroutine("HideBoxMessage");

            messageText.text = txt;
            SoundLoader.AddFxSound(name, false);

            // Slides the box to y 106 only if it is not already out; the tween takes 0.2 seconds.
            if (!boxMessageActive)
            {
                boxMessageActive = true;
                TweenManager tween = new TweenManager();
                tween.MakeTween(MoveTween.MoveTo, messageBox, messageBox.transform.position.x, 106f, messageBox.transform.position.z, 0.2f, iTween.EaseType.easeOutExpo, false, string.Empty, gameObject, 0f, string.Empty);
            }

            StartCoroutine("HideBoxMessage");
        }
    }

    IEnumerator HideBoxMessage()
    {
        // Counts scaled frame time, so the five seconds do not advance while Time.timeScale is
        // zero.
        float timeToHide = 5f;
        float elapsedTime = 0;
        while (elapsedTime < timeToHide)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        TweenManager tween = new TweenManager();
        // Slides the box back to y 115, then clears the flags so the next message of any priority
        // slides it in again.
        tween.MakeTween(MoveTween.MoveTo, messageBox, messageBox.transform.position.x, 115f, messageBox.transform.position.z, 0.2f, iTween.EaseType.easeInBack, false, string.Empty, gameObject, 0f, string.Empty);
        boxMessageActive = false;
        currentPriority = 0;
    }

     /// <summary>
     /// Each case stops a coroutine named after the enum value, so blinking coroutines must be
     /// started with that exact name. The text cases restore opaque white.
     /// </summary>
     public void StopBlinking(ClippingType type)
     {
         switch (type)
         {
             case ClippingType.SeatBeltBlinking:
                 seatBeltBlinkingIsActive = false;
                 StopCoroutine(type.ToString());
                 break;
             case ClippingType.LangingGearBlinking:
                 landingGearBlinkingActive = false;
                 StopCoroutine(type.ToString());
                 break;
             case ClippingType.AltitudeTextBlinking:
                 StopCoroutine(type.ToString());
                 seaAltitudeText.color = new Color(1f, 1f, 1f, 1f);
                 break;
             case ClippingType.GroundTextBlinking:
                 StopCoroutine(type.ToString());
                 groundAltitudeText.color = new Color(1f, 1f, 1f, 1f);
                 break;
         }
     }

    void Update()
    {
        // A touch that begins as a second tap resets the camera. Each qualifying touch in a frame
        // triggers the reset again.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                if (Input.GetTouch(i).tapCount == 2)
                {
                    Singleton<MultiplayerLevelManager>.Instance.ResetCameraPosition();
                }
            }
        }

        // The radar is refreshed every frame from the plane engine's transform.
        radarManager.UpdateRadar(Singleton<MultiplayerLevelManager>.Instance.planeEngine.transform);
    }


    public override void PopupWasClosed(string name)
    {
        // Unsubscribes so the handler runs once per popup close.
        AssetsLoaderManager.onPopupWasClosed -= PopupWasClosed;
        popUpIsActive = false;
		if (name == "MultiplayerMapPopup")
		{
            // Closing the map popup skips resuming the game; MakeActions(false) can still enable
            // buttons once canGO is set.
            MakeActions(false);
		}
		else
		{
            MakeActions(true);
		}

    }

	internal void MakeActions(bool resumeGame)
	{
        // This branch runs on the first call with tilt input while the tilt is uncalibrated. The
        // flag is set before the popup loads, so the next call goes to the resume path instead.
        if (!Singleton<MultiplayerLevelManager>.Instance.tiltCalibrated && Singleton<GameManager>.Instance.SettingsManager.SelectedInput == InputOptions.Tilt)
        {
            Singleton<MultiplayerLevelManager>.Instance.tiltCalibrated = true;
            Singleton<MultiplayerLevelManager>.Instance.GamePause();
            AssetsLoader.Load(PopupNames.CalibrateTiltPopup.ToString(), this);
        }
        else
        {
            // Before the countdown finishes this does nothing, which keeps popups and loading from
            // starting play early.
            if (canGO)
            {
                if (resumeGame)
                {
                    Singleton<MultiplayerLevelManager>.Instance.GameResume();
                }
                EnableButtons();
            }
        }
	}

    public override void PerformClickActions(GameObject button,int id)
    {
        // The base handling runs first; each name check below is independent.
        base.PerformClickActions(button,id);
        if (button.name == "ChatButton")
        {
            // Toggles the chat, then shows the in-game text only while the chat is hidden, reading
            // the state after the toggle.
            chatHolder.SetActive(!chatHolder.activeInHierarchy);
            inGameText.gameObject.SetActive(!chatHolder.activeInHierarchy);

        }
        if(button.name=="MenuButton")
        {
            AssetsLoader.Load(PopupNames.MultiplayerPausePopup.ToString(), this);
            // Pauses the game after requesting the pause popup; closing that popup resumes through
            // PopupWasClosed.
            Singleton<MultiplayerLevelManager>.Instance.GamePause();
        }
        if (button.name == "CameraButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            Singleton<MultiplayerLevelManager>.Instance.ChangeCamera();
            // The camera number label is refreshed right after the switch so it matches the new
            // camera.
            cameraNumberText.text = Singleton<MultiplayerLevelManager>.Instance.GetIntCameraNumber().ToString();
        }
        if (button.name == "RadarButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap, false);
            AssetsLoader.Load(PopupNames.MultiplayerMapPopup.ToString(), this);
        }
    }

    internal void LevelFail()
    {
        // Stops both blinks and clears their flags before the result popup appears.
        StopBlinking(ClippingType.LangingGearBlinking);
        StopBlinking(ClippingType.SeatBeltBlinking);
        AssetsLoader.Load(PopupNames.MultiplayerLevelFailPopup.ToString(), this);
    }

    internal void LevelComplete()
    {
        StopBlinking(ClippingType.LangingGearBlinking);
        StopBlinking(ClippingType.SeatBeltBlinking);
        AssetsLoader.Load(PopupNames.MultiplayerLevelCompletePopup.ToString(), this);
    }

    internal void RefreshRadarPlayers()
    {
        // The radar coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(radarManager.UpdatePlayers());
    }

    public override void OnDestroy()
    {
        // Removes the handler from the static event so the event does not call into a destroyed
        // interface.
        InGameInterface.onShowText -= InGameInterface_onShowText;
        base.OnDestroy();
    }
}
