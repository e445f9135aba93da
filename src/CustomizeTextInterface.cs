/*
 * Runs the garage screen where the player recolors and rewrites the texts shown on the selected
 * plane, one slot at a time: right wing, left wing, body and tail. On load it reads the plane's
 * saved visual upgrade into working fields and paints them onto the plane's text meshes. The color
 * picker and the touch keyboard then edit those working fields and meshes directly, as a live
 * preview. Buying a color or a text charges GameStatus.TotalDollars, copies the working fields
 * back into the upgrade and saves it, while switching slot or discarding reloads the saved values.
 * Button clicks arrive by GameObject name through PerformClickActions, and LateUpdate carries out
 * picker refreshes and button disabling requested earlier in the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using uCPf;
using UnityEngine.SceneManagement;

public class CustomizeTextInterface : GenericInterfaceController {

	[SerializeField] private ColorPicker colorPicker;
	[SerializeField] private Text coinsValueText;
	[SerializeField] private Text creditsValueText;
	[SerializeField] private Text xpValueText;
	[SerializeField] private Text slotText;
	[SerializeField] private Text applyText;
	[SerializeField] private Text discardText;
	[SerializeField] private Text colorTextText;
	[SerializeField] private MyButton buyColorTextButton;
	[SerializeField] private MyButton buyTextButton;
	[SerializeField] private MyButton discardTextButton;
	[SerializeField] private MyButton writeTextButton;
	[SerializeField] private Image colorTextBgImage;
	[SerializeField] private Sprite colorTextBgActiveSprite;
	[SerializeField] private Sprite colorTextBgInactiveSprite;
	[SerializeField] private Text writeText;
	[SerializeField] private Text applyColorPriceText;
	[SerializeField] private Text changeTextPriceText;
	/// <summary>
	/// Working copies of the plane's text colors and texts. They start as the saved values and take
	/// each picker or keyboard edit. Only ApplyColorChanges or ApplyTextChanges write them back,
	/// and UpdateDefaultColors and UpdateDefaultTexts reset them from the saved upgrade.
	/// </summary>
	private CustomColor defaultLeftWingTextColor;
	private CustomColor defaultRightWingTextColor;
	private CustomColor defaultBodyTextColor;
	private CustomColor defaultTailTextColor;
	private string defaultLeftWingText;
	private string defaultRightWingText;
	private string defaultBodyText;
	private string defaultTailText;
	/// <summary>
	/// Flat prices in dollars for one color purchase and one text purchase; UpdatePrice only
	/// displays them.
	/// </summary>
	private int colorTextPrice = 1000;
	private int changeTextPrice = 1000;
	private TextMeshPro leftWingTextMesh;
	private TextMeshPro rightWingTextMesh;
	/// <summary>
	/// Body and tail meshes may be absent on a plane, so the color and reset paths null-check them
	/// before use.
	/// </summary>
	private TextMeshPro bodyLeftTextMesh;
	private TextMeshPro bodyRightTextMesh;
	private TextMeshPro tailLeftTextMesh;
	private TextMeshPro tailRightTextMesh;
	private PlaneVisuals planeVisuals;
	private UpgradeVisual planeUpgradeVisual;
	private TouchScreenKeyboard keyboard;
	/// <summary>
	/// Slot being edited: 0 right wing, 1 left wing, 2 body, 3 tail. It starts at 0, which matches
	/// the camera position and label set in Awake.
	/// </summary>
	private int intCurrentSlot ;	
	/// <summary>
	/// Number of slots the arrows cycle through. Awake lowers it to 2 (wings only) or 3 (wings and
	/// body) for some planes.
	/// </summary>
	private int slotsNumber = 4;
	private string newInputText;
	/// <summary>
	/// Requests raised by SetColorPickerListener and the arrow buttons, carried out once in the
	/// next LateUpdate.
	/// </summary>
	private bool updateRequired = false;
	private bool disableButtons = false;

	public override void Awake() {
		base.Awake ();
		RefreshPlayerStats ();
		GarageProperties.Instance.MoveCameraInPosition(GarageCameraPosition.RightWing);
		//Inizializzo il pannello
		slotText.text = TextLoaderManager.GetText(TextIds.Right.ToString()) + " " + TextLoaderManager.GetText(TextIds.Wing.ToString());
		applyText.text = TextLoaderManager.GetText(TextIds.Apply.ToString());
		discardText.text = TextLoaderManager.GetText(TextIds.Discard.ToString());
		colorTextText.text = TextLoaderManager.GetText(TextIds.ColorText.ToString());
		writeText.text = TextLoaderManager.GetText(TextIds.Write.ToString());
		//Inizializzo i riferimenti alle mesh dei testi e i rispettivi colori default
		colorTextBgImage.sprite = colorTextBgInactiveSprite;
		// Both references must be set before UpdateDefaultColors and UpdateDefaultTexts, which
		// read the upgrade and write to the meshes.
		this.planeVisuals = GarageProperties.Instance.GetPlaneVisual ();
		this.planeUpgradeVisual = GameStatus.GetMyPlaneVisualUpgrade (GameStatus.SelectedPlane);
		this.leftWingTextMesh = this.planeVisuals.leftWingText;
		this.rightWingTextMesh = this.planeVisuals.rightWingText;
		this.bodyLeftTextMesh = this.planeVisuals.bodyLeftText;
		this.bodyRightTextMesh = this.planeVisuals.bodyRightText;
		this.tailLeftTextMesh = this.planeVisuals.tailLeftText;
		this.tailRightTextMesh = this.planeVisuals.tailRightText;
		UpdateDefaultColors();
		UpdateDefaultTexts ();
		UpdatePrice ();
		// No text edit is pending yet, so Write is shown and buy/discard are hidden.
		EnableTextButtons (false);
		// Caps the slots for listed planes. A plane matching neither list keeps all 4 slots.
		if(GameStatus.SelectedPlane == PlaneName.B2Bomber || GameStatus.SelectedPlane == PlaneName.BlackBird 
			|| GameStatus.SelectedPlane == PlaneName.F22Raptor || GameStatus.SelectedPlane == PlaneName.BoeingB52Stratofortress 
			|| GameStatus.SelectedPlane == PlaneName.SupermarineSpitfire){
			slotsNumber = 2;
		}
		if (GameStatus.SelectedPlane == PlaneName.MIG29 || GameStatus.SelectedPlane == PlaneName.EurofighterTyphoon) {
			slotsNumber = 3;
		}
	}

	private void UpdatePrice() {
		// N0 formats with group separators and no decimals, so 1000 shows as 1,000 under a culture
		// that groups with commas.
		applyColorPriceText.text = colorTextPrice.ToString("N0");
		changeTextPriceText.text = changeTextPrice.ToString("N0");
	}

	/// <summary>
	/// Reloads the saved colors into the working fields and paints them on the meshes, dropping any
	/// color change not yet bought. Wing meshes are used without a check, while body and tail
	/// meshes are touched only when present.
	/// </summary>
	private void UpdateDefaultColors() {
		this.defaultLeftWingTextColor = planeUpgradeVisual.textLeftColor;
		this.defaultRightWingTextColor = planeUpgradeVisual.textRightColor;
		this.defaultBodyTextColor = planeUpgradeVisual.bodyTextColor;
		this.defaultTailTextColor = planeUpgradeVisual.tailTextColor;
		leftWingTextMesh.color = new Color(defaultLeftWingTextColor.r ,defaultLeftWingTextColor.g ,defaultLeftWingTextColor.b ,defaultLeftWingTextColor.a);
		rightWingTextMesh.color = new Color(defaultRightWingTextColor.r ,defaultRightWingTextColor.g ,defaultRightWingTextColor.b ,defaultRightWingTextColor.a);

		if (bodyLeftTextMesh != null) {
			bodyLeftTextMesh.color = new Color (defaultBodyTextColor.r, defaultBodyTextColor.g, defaultBodyTextColor.b, defaultBodyTextColor.a);
		}
		if (bodyRightTextMesh) {
			bodyRightTextMesh.color = new Color (defaultBodyTextColor.r, defaultBodyTextColor.g, defaultBodyTextColor.b, defaultBodyTextColor.a);
		}

		if (tailLeftTextMesh) {
			tailLeftTextMesh.color = new Color(defaultTailTextColor.r ,defaultTailTextColor.g ,defaultTailTextColor.b ,defaultTailTextColor.a);
		}
		if (tailRightTextMesh) {
			tailRightTextMesh.color = new Color (defaultTailTextColor.r, defaultTailTextColor.g, defaultTailTextColor.b, defaultTailTextColor.a);
		}
	}

	/// <summary>
	/// Same reset for the texts: any typed but unbought text is replaced on both the working fields
	/// and the meshes.
	/// </summary>
	private void UpdateDefaultTexts() {
		this.defaultLeftWingText = planeUpgradeVisual.textLeftText;
		this.defaultRightWingText = planeUpgradeVisual.textRightText;
		this.defaultBodyText = planeUpgradeVisual.bodyText;
		this.defaultTailText = planeUpgradeVisual.tailText;
		leftWingTextMesh.text = defaultLeftWingText;
		rightWingTextMesh.text = defaultRightWingText;
		if (bodyLeftTextMesh != null) {
			bodyLeftTextMesh.text = defaultBodyText;
		}
		if (bodyRightTextMesh != null) {
			bodyRightTextMesh.text = defaultBodyText;
		}
		if (tailLeftTextMesh != null) {
			tailLeftTextMesh.text = defaultTailText;
		}
		if (tailRightTextMesh != null) {
			tailRightTextMesh.text = defaultTailText;
		}
	}

	/// <summary>
	/// Picker callbacks: each makes the buy-color button interactable because a change is now
	/// pending, stores the color in the working field and previews it. The body and tail callbacks
	/// color both side meshes that exist.
	/// </summary>
	private void LeftWingTextColorChange(Color color) {
		EnableColorButtons (true);
		defaultLeftWingTextColor = new CustomColor (color.r, color.g, color.b, color.a);
		leftWingTextMesh.color = color;
	}

	private void RightWingTextColorChange(Color color) {
		EnableColorButtons (true);
		defaultRightWingTextColor = new CustomColor (color.r, color.g, color.b, color.a);
		rightWingTextMesh.color = color;
	}

	private void BodyTextColorChange(Color color) {
		EnableColorButtons (true);
		defaultBodyTextColor = new CustomColor (color.r, color.g, color.b, color.a);
		if (bodyLeftTextMesh != null) {
			bodyLeftTextMesh.color = color;
		}
		if (bodyRightTextMesh != null) {
			bodyRightTextMesh.color = color;
		}
	}

	private void TailTextColorChange(Color color) {
		EnableColorButtons (true);
		defaultTailTextColor = new CustomColor (color.r, color.g, color.b, color.a);
		if (tailLeftTextMesh != null) {
			tailLeftTextMesh.color = color;
		}
		if (tailRightTextMesh != null) {
			tailRightTextMesh.color = color;
		}
	}

	/// <summary>
	/// Points the picker at one slot. Removing all listeners first means only this slot's callback
	/// receives changes. The picker is then set to the slot's current working color before the new
	/// listener is added.
	/// </summary>
	private void SetColorPickerListener (UnityEngine.Events.UnityAction<Color> functionName, CustomColor defaultColor) {
		colorPicker.OnChange.RemoveAllListeners ();
		colorPicker.hsv = new HSV (defaultColor.r, defaultColor.g, defaultColor.b);
		colorPicker.color = new Color (defaultColor.r ,defaultColor.g ,defaultColor.b ,defaultColor.a);
		colorPicker.OnChange.AddListener (functionName);
		updateRequired = true;
		disableButtons = true;
	}

	/// <summary>
	/// Runs after every Update of the frame, so EnableColorButtons(false) here overrides any
	/// EnableColorButtons(true) made earlier in that frame. Each flag is cleared before it is acted
	/// on, so each request runs once.
	/// </summary>
	private void LateUpdate() {
		if (updateRequired) {
			updateRequired = false;
			colorPicker.UpdateUI ();
		}
		if (disableButtons) {
			disableButtons = false;
			EnableColorButtons (false);
		}
	}

	/// <summary>
	/// The buy-color button and its background sprite always switch together, giving an active or
	/// inactive look.
	/// </summary>
	private void EnableColorButtons(bool val) {
		buyColorTextButton.interactable = val;
		if (val) {
			colorTextBgImage.sprite = colorTextBgActiveSprite;
		} else {
			colorTextBgImage.sprite = colorTextBgInactiveSprite;
		}
	}

	/// <summary>
	/// Buy and discard are shown exactly when Write is hidden, and the other way round.
	/// </summary>
	private void EnableTextButtons(bool val) {	
		buyTextButton.gameObject.SetActive (val);
		discardTextButton.gameObject.SetActive (val);
		writeTextButton.gameObject.SetActive (!val);
	}

	/// <summary>
	/// Binds the picker to slot 0, the right wing, which is where intCurrentSlot starts.
	/// </summary>
	public override void EnableButtons() {
		base.EnableButtons ();
		SetColorPickerListener (RightWingTextColorChange, defaultRightWingTextColor);
	}

	//###################Aggiornamento dati di gioco###################
	private void RefreshPlayerStats() {
        RefreshTotalCoins();
        RefreshTotalCredits();
        RefreshXP();
    }
	private void RefreshTotalCoins() {
		// TotalDollars is the balance that CanBuyText and CanBuyColor check and deduct.
		coinsValueText.text = GameStatus.TotalDollars.ToString("N0");
	}
	private void RefreshTotalCredits() {
		creditsValueText.text = GameStatus.TotalCoins.ToString("N0");
	}
	private void RefreshXP() {
		// The total is shown after a colored "XP " prefix built by GeneralFunctions.ColoredText.
		xpValueText.text = GeneralFunctions.ColoredText("XP ", new Color32(0, 171, 235, 255)) + GameStatus.TotalXP.ToString("N0");
	}

    //###################Gestione pressioni bottoni###################
    public override void PerformClickActions(GameObject button, int id) {
		// Each check is a separate if on the clicked button's name, so a name that matches none of
		// them gets only the base handling.
		base.PerformClickActions (button, id);
		if (button.name == "BackButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			GarageProperties.Instance.MoveCameraInPosition (GarageCameraPosition.Default);
			AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface,InterfaceLoadingType.UseInterfaceAnimation);
        }	

		if (button.name == "CreditsButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			AssetsLoader.Load (PopupNames.DollarsShopPopup.ToString(), this);
			// Keeps the balance labels current while the shop popup is open; PopupWasClosed
			// removes this handler again.
			GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
		}
		if (button.name == "CoinsButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			AssetsLoader.Load (PopupNames.DollarsShopPopup.ToString(), this);
			GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
		}
		if (button.name == "MainMenuButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			AssetsLoader.Load (SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString(), InterfaceLoadingType.UseLoadingScreen);
		}
		if (button.name == "ProgressButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			AssetsLoader.Load (PopupNames.StatisticsPopup.ToString(), this);
		}
		if (button.name == "LeftArrow") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			SwitchSlot (-1);
			// SwitchSlot has already re-bound the picker; this request makes sure the buy-color
			// button ends the frame disabled.
			disableButtons = true;
			UpdatePrice ();
		}
		if (button.name == "RightArrow") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			SwitchSlot (1);
			disableButtons = true;
			UpdatePrice ();
		}
		if (button.name == "ApplyTextColorButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			CanBuyColor ();
		}
		if (button.name == "ApplyTextButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			CanBuyText ();
		}
		if (button.name == "DiscardTextButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			RevertTextChanges ();
		}
		if (button.name == "WriteButton") {
			SoundLoader.AddFxSound (SoundNames.ButtonGenericTap);
			OpenKeyboard ();
		}
	}

	private void OpenKeyboard() {
		// Opens the keyboard prefilled with the slot's working text and seeds newInputText with
		// it. This way a keyboard closed without typing compares equal and marks nothing as
		// pending.
		if (intCurrentSlot == 0) {
			keyboard = TouchScreenKeyboard.Open (defaultRightWingText, TouchScreenKeyboardType.Default, false, false, false, false);
			newInputText = defaultRightWingText;
		} else if (intCurrentSlot == 1) {
			keyboard = TouchScreenKeyboard.Open (defaultLeftWingText, TouchScreenKeyboardType.Default, false, false, false, false);
			newInputText = defaultLeftWingText;
		} else if (intCurrentSlot == 2) {
			keyboard = TouchScreenKeyboard.Open (defaultBodyText, TouchScreenKeyboardType.Default, false, false, false, false);
			newInputText = defaultBodyText;
		} else if (intCurrentSlot == 3) {
			keyboard = TouchScreenKeyboard.Open (defaultTailText, TouchScreenKeyboardType.Default, false, false, false, false);
			newInputText = defaultTailText;
		}
	} 

	/// <summary>
	/// While a keyboard is open, its text is copied onto the current slot's mesh or meshes every
	/// frame as a preview. Body and tail write both side meshes.
	/// </summary>
	private void Update() {
		if (keyboard != null) {
			newInputText = keyboard.text;
			if (intCurrentSlot == 0) {
				rightWingTextMesh.text = newInputText;
			} else if (intCurrentSlot == 1) {
				leftWingTextMesh.text = newInputText;
			} else if (intCurrentSlot == 2) {
				bodyLeftTextMesh.text = newInputText;
				bodyRightTextMesh.text = newInputText;
			} else if (intCurrentSlot == 3) {
				tailLeftTextMesh.text = newInputText;
				tailRightTextMesh.text = newInputText;
			}
		}
		// Only a changed text marks an edit as pending and shows buy/discard. Clearing keyboard
		// once it is closed, confirmed or not, stops the polling.
		if (keyboard != null) {
			if (keyboard.status == TouchScreenKeyboard.Status.Done) {
				if (intCurrentSlot == 0 && newInputText != defaultRightWingText) {
					defaultRightWingText = newInputText;
					EnableTextButtons (true);
				} else if (intCurrentSlot == 1 && newInputText != defaultLeftWingText) {
					defaultLeftWingText = newInputText;
					EnableTextButtons (true);
				} else if (intCurrentSlot == 2 && newInputText != defaultBodyText) {
					defaultBodyText = newInputText;
					EnableTextButtons (true);
				} else if (intCurrentSlot == 3 && newInputText != defaultTailText) {
					defaultTailText = newInputText;
					EnableTextButtons (true);
				}
			}
			if (keyboard.status != TouchScreenKeyboard.Status.Visible) {
				keyboard = null;
			}
		}
	}

	/// <summary>
	/// Wraps around in both directions. For example, with slotsNumber 2, moving right from 1 gives
	/// 2, which resets to 0, and moving left from 0 gives -1, which becomes 1.
	/// </summary>
	private void SwitchSlot(int val) {
		intCurrentSlot += val;
		if (intCurrentSlot >= slotsNumber) {
			intCurrentSlot = 0;
		} else if (intCurrentSlot < 0) {
			intCurrentSlot = slotsNumber - 1;
		}
		// Reverting text and color first means no unbought edit from the previous slot carries
		// over. It also means a later purchase writes saved values for every other slot.
		RevertTextChanges ();
		RevertColorChanges ();
		EnableTextButtons (false);
		if (intCurrentSlot == 0) {
			GarageProperties.Instance.MoveCameraInPosition(GarageCameraPosition.RightWing);
			SetColorPickerListener (RightWingTextColorChange, defaultRightWingTextColor);
			slotText.text = TextLoaderManager.GetText(TextIds.Right.ToString()) + " " + TextLoaderManager.GetText(TextIds.Wing.ToString());
		} else if (intCurrentSlot == 1) {
			GarageProperties.Instance.MoveCameraInPosition(GarageCameraPosition.LeftWing);
			SetColorPickerListener (LeftWingTextColorChange, defaultLeftWingTextColor);
			slotText.text = TextLoaderManager.GetText(TextIds.Left.ToString()) + " " + TextLoaderManager.GetText(TextIds.Wing.ToString());
		} else if (intCurrentSlot == 2) {
			GarageProperties.Instance.MoveCameraInPosition(GarageCameraPosition.Body);
			SetColorPickerListener (BodyTextColorChange, defaultBodyTextColor);
			slotText.text = TextLoaderManager.GetText(TextIds.Body.ToString());
		} else if (intCurrentSlot == 3) {
			GarageProperties.Instance.MoveCameraInPosition(GarageCameraPosition.Tail);
			SetColorPickerListener (TailTextColorChange, defaultTailTextColor);
			slotText.text = TextLoaderManager.GetText(TextIds.Tail.ToString());
		}
	}

	/// <summary>
	/// Charges only when the balance covers the price; otherwise it opens the shop popup and keeps
	/// the edit pending. For example, with 1500 dollars the balance drops to 500 and the text is
	/// saved.
	/// </summary>
	private void CanBuyText() {
		if (GameStatus.TotalDollars >= changeTextPrice) {
			GameStatus.TotalDollars -= changeTextPrice;
			ApplyTextChanges ();
			RefreshPlayerStats ();
			EnableTextButtons (false);
		} else {
			AssetsLoader.Load (PopupNames.DollarsShopPopup.ToString(), this);
			GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
		}
	}

	private void ApplyTextChanges() {
		// All four working texts are written. The ones not edited still equal the saved values,
		// because a slot switch reloads them.
		planeUpgradeVisual.textLeftText = defaultLeftWingText;
		planeUpgradeVisual.textRightText = defaultRightWingText;
		planeUpgradeVisual.bodyText = defaultBodyText;
		planeUpgradeVisual.tailText = defaultTailText;
		GameStatus.SetMyPlaneVisualUpgrade (planeUpgradeVisual);
		GameStatus.SaveGameStatus (false);
	}

	private void CanBuyColor() {
		// Reached from the buy-color button, which EnableColorButtons makes interactable only
		// after a picker change. Like CanBuyText, it charges only when the balance covers the
		// price.
		if (GameStatus.TotalDollars >= colorTextPrice) {
			GameStatus.TotalDollars -= colorTextPrice;
			ApplyColorChanges ();
			RefreshPlayerStats ();
		} else {
			AssetsLoader.Load (PopupNames.DollarsShopPopup.ToString(), this);
			GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
		}
	}

	private void ApplyColorChanges() {
		// Disabled first, so the button shows inactive again once the color is bought.
		EnableColorButtons (false);
		planeUpgradeVisual.textLeftColor = defaultLeftWingTextColor;
		planeUpgradeVisual.textRightColor = defaultRightWingTextColor;
		planeUpgradeVisual.bodyTextColor = defaultBodyTextColor;
		planeUpgradeVisual.tailTextColor = defaultTailTextColor;
		GameStatus.SetMyPlaneVisualUpgrade (planeUpgradeVisual);
		GameStatus.SaveGameStatus (false);
	}

	/// <summary>
	/// After the saved colors are reloaded, the picker is re-bound so it shows the reset color of
	/// the current slot.
	/// </summary>
	private void RevertColorChanges() {
		UpdateDefaultColors ();
		if (intCurrentSlot == 0) {			
			SetColorPickerListener (RightWingTextColorChange, defaultRightWingTextColor);
		} else if (intCurrentSlot == 1) {
			SetColorPickerListener (LeftWingTextColorChange, defaultLeftWingTextColor);
		} else if (intCurrentSlot == 2) {
			SetColorPickerListener (BodyTextColorChange, defaultBodyTextColor);
		} else if (intCurrentSlot == 3) {
			SetColorPickerListener (TailTextColorChange, defaultTailTextColor);
		}
	}

	private void RevertTextChanges() {
		UpdateDefaultTexts ();
		// Returns to the no-pending-edit state with Write shown.
		EnableTextButtons (false);
	}

	private void BuyPlanesInterface_onMoneyChanged() {
		RefreshPlayerStats ();
	}

	public override void PopupWasClosed(string name) {
		base.PopupWasClosed (name);
		// Paired with the += made when the shop popup opened; balances are refreshed once more in
		// case the popup changed them.
		GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
		RefreshPlayerStats ();
	}

	public override void OnDestroy() {
		base.OnDestroy ();
		// Unsubscribes so the shared onMoneyChanged event stops calling into this interface after
		// it is destroyed.
		GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
	}
}
