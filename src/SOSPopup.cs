/*
 * Offers to rescue the player for a fixed dollar cost. Start fills in the localized labels and the
 * price. A tap on RescueButton runs Rescue, and a tap on CancelButton closes the popup. Rescue
 * sends a player who is short of dollars to the dollar shop. Otherwise it repairs the plane, takes
 * the dollars, and either sets the LevelManager SOS flag or reloads the game scene, then shows an
 * interstitial ad.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SOSPopup : GenericPopup
{

    [SerializeField] private Text rescueText;
    [SerializeField] private Text cancelText;
    [SerializeField] private Text rescueValueText;

    /// <summary>
    /// Start formats this with N0, so 10000 shows with group separators, for example 10,000 in an
    /// English culture.
    /// </summary>
    private int rescueCost = 10000;

    public override void Start()
    {
        base.Start();

        rescueText.text = TextLoaderManager.GetText(TextIds.Rescue.ToString());
        cancelText.text = TextLoaderManager.GetText(TextIds.Cancel.ToString());

        rescueValueText.text = rescueCost.ToString("N0");
    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "RescueButton")
        {
            Rescue();
        }
        if (button.name == "CancelButton")
        {
            ClosePopup();
        }


    }

    private void Rescue()
    {
        // A balance exactly equal to the cost is enough to rescue; in the shop branch nothing is
        // charged.
        if (GameStatus.TotalDollars < rescueCost)
        {
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), (GenericInterfaceController)null);
        }
        else
        {
            GameStatus.currentLoadingOption = LoadGameOptions.NewGame;
            Singleton<LevelManager>.Instance.RepairPlane();
            GameStatus.TotalDollars -= rescueCost;
            AirportSettings currentAirport = Singleton<LevelManager>.Instance.GetAirportsList().airportList.First(cond => cond.airportName == GameStatus.GetCurrentAirport());
            Debug.Log ("CURRENT AIRPORT "+currentAirport.airportName);
            if (GameObject.Find("StartPosition(Clone)_" + currentAirport.airportPrefab + "_" + currentAirport.airportName) != null)
            {
                Singleton<LevelManager>.Instance.SOS = true;
                ClosePopup();
            }
            else
            {
				AssetsLoader.Load(SceneNames.Game.ToString(), GUIInterfaceNames.InGameInterface.ToString(), InterfaceLoadingType.UseLoadingScreen, false);
            }
			Advertisements.Instance.ShowInterstitial (null);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        
    }
}
