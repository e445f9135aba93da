using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Classe che gestisce UI dei parametri delle missioni
/// </summary>
public class MissionProperties : MonoBehaviour
{
    // UI per destinazione
    [SerializeField]
	private Text destinationText;
    // UI per distanza
    [SerializeField]
    private Text distanceText;
    // UI per premio
    [SerializeField]
    private Text prizeText;
    // UI per numero passeggeri
    [SerializeField]
    private Text passengersText;
	[SerializeField]
	private Text selectText;
	private MissionInfo missionInfo;

    #region INITIALIZATION
	/// <summary>
	/// Inizializza gli elementi UI con i parametri della missione ricevuta
	/// </summary>
	public void Initialize(MissionInfo missionInfo)
	{
        this.missionInfo = missionInfo;
		// Displays the list entry for one mission and keeps its data for when it is selected.
		destinationText.text = missionInfo.airportName.ToString().AddSpaceInString();
        distanceText.text = missionInfo.distance.GetDistance().ToString("N0") + GeneralFunctions.GetDistanceUnit();
		prizeText.text = missionInfo.prize.ToString();
		passengersText.text = missionInfo.passengers.ToString();
        selectText.text = TextLoaderManager.GetText(TextIds.Select.ToString(), true);
		// The object is renamed so every mission entry shares the name "AirportButton".
		gameObject.name = "AirportButton";
	}
    internal MissionInfo GetMissionInfo()
    {
        return missionInfo;
    }
	#endregion INITIALIZATION
}
