/*
 * Shows the garage customization hub. On load it resets the garage camera, fills the top-bar
 * balances and sets the localized labels. Buttons lead back to the garage, to the text or paint
 * customization screens, to the statistics popup or to the shop popup. Opening the shop subscribes
 * to GarageInterface.onMoneyChanged so balances update live, and the subscription is removed when
 * a popup closes or the screen is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeInterface : GenericInterfaceController
{
    [SerializeField]
    Text coinsValueText = null;
    [SerializeField]
    Text creditsValueText = null;
    [SerializeField]
    Text xpValueText = null;

    [SerializeField]
    Text textText = null;
    [SerializeField]
    Text paintText = null;

    /// <summary>
    /// The camera is reset after the base Awake and before the labels are filled.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        GarageProperties.Instance.ResetCameraPosition();
        RefreshPlayerStats();

        textText.text = TextLoaderManager.GetText(TextIds.Text.ToString(), true);
        paintText.text = TextLoaderManager.GetText(TextIds.Paint.ToString(), true);
    }

    void RefreshPlayerStats()
    {
        RefreshTotalCoins();
        RefreshTotalCredits();
        RefreshXP();
    }

    void RefreshTotalCoins()
    {
        // Shows GameStatus.TotalDollars with "N0" formatting; creditsValueText below shows
        // TotalCoins.
        coinsValueText.text = GameStatus.TotalDollars.ToString("N0");
    }

    void RefreshTotalCredits()
    {
        creditsValueText.text = GameStatus.TotalCoins.ToString("N0");
    }

    void RefreshXP()
    {
        xpValueText.text = GeneralFunctions.ColoredText("XP ", new Color32(0, 171, 235, 255)) + GameStatus.TotalXP.ToString("N0");
    }

    /// <summary>
    /// Clicks are matched by the GameObject name, so scene names must equal these strings. Both
    /// shop buttons add the money handler again on each click.
    /// </summary>
    public override void PerformClickActions(GameObject button, int id)
    {
        base.PerformClickActions(button, id);

        if (button.name == "BackButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }

        if (button.name == "CreditsButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
            GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
        }

        if (button.name == "CoinsButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), this);
            GarageInterface.onMoneyChanged += BuyPlanesInterface_onMoneyChanged;
        }

        if (button.name == "MainMenuButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(SceneNames.TitleScreen.ToString(), GUIInterfaceNames.TitleScreenInterface.ToString());
        }

        if (button.name == "ProgressButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(PopupNames.StatisticsPopup.ToString(), this);
        }

        if (button.name == "CustomizeTextButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.CustomizeTextInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }

        if (button.name == "CustomizePaintButton")
        {
            SoundLoader.AddFxSound(SoundNames.ButtonGenericTap);
            AssetsLoader.Load(GUIInterfaceNames.CustomizePaintInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation, false);
        }
    }

    private void BuyPlanesInterface_onMoneyChanged()
    {
        RefreshPlayerStats();
    }

    /// <summary>
    /// Removes one money handler; PopupWasClosed runs for any popup, including the statistics
    /// popup.
    /// </summary>
    public override void PopupWasClosed(string name)
    {
        base.PopupWasClosed(name);
        RefreshPlayerStats();
        GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
    }

    /// <summary>
    /// Removes the handler, so the event does not call into the destroyed screen.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GarageInterface.onMoneyChanged -= BuyPlanesInterface_onMoneyChanged;
    }
}
