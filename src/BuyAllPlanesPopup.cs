/*
 * Offer popup that sells every plane as one purchase, showing a comparison price based on how many
 * of the cheapest coin packs would be needed to afford all planes. Start computes the prices, then
 * either hides the countdown when opened from the title screen or polls the garage's timer every
 * 0.3 seconds. The static timer-done event is subscribed in Start and removed in OnDestroy. A
 * purchase disables the popup and shows a loading indicator until the store callback arrives,
 * which credits the coins on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyAllPlanesPopup : GenericPopup {

    [SerializeField] private Text oldPrice;
    [SerializeField] private Text youSevaPrice, newPrice,buttonText, timerText, discount;
    [SerializeField] private Text totalCoinsText;

    private int allPlanePrice, firstInAppValue, nrOfFirstInApps;
    /// <summary>
    /// Fixed dollar amounts used only for the displayed comparison; the button text takes the real
    /// store price instead.
    /// </summary>
    private float firstInAppPrice=2.99f,current=39.99f;
    private TimeManager buyAllPlanesTimeManager;

    public override void Start()
    {
        base.Start();
        allPlanePrice = PlanesCharacteristics.GetAllPlanesValue(); //toate avioanele
        firstInAppValue = GameManager.Instance.Purchaser.GetItemValue(ShopProductNames.TraineePackHard);//primul in app
        Debug.Log("FIRST IN APP "+firstInAppValue);
        Debug.Log("toate avioanele costa "+ allPlanePrice);
        // Integer division rounds down, so one extra pack is added to cover the remainder, e.g.
        // 5,000,000 / 250,000 = 20, giving 21 packs. firstInAppValue must be nonzero or this
        // division throws.
        nrOfFirstInApps = allPlanePrice / firstInAppValue + 1;//primul in app cat aja in avioane+1
        Debug.Log("NR de inappuri" + nrOfFirstInApps);
        

        // With 21 packs the old price is 21 × 2.99 = 62.79, and "N0" rounds it to "$63".
        oldPrice.text = "$" + ((float)nrOfFirstInApps * firstInAppPrice).ToString("N0");
        newPrice.text = "$" + current.ToString();
        // Saving shown is 62.79 − 39.99 = 22.80, displayed as "$23".
        youSevaPrice.text = "$" + ((float)nrOfFirstInApps * firstInAppPrice - current).ToString("N0");
        // Discount percentage truncated toward zero: 1 − 39.99 / 62.79 ≈ 0.363, so 36.3 becomes
        // 36.
        discount.text = ((int)((1.0f - (current / ((float)nrOfFirstInApps * firstInAppPrice))) * 100.0f)).ToString();
        buttonText.text = "BUY NOW "+GameManager.Instance.Purchaser.GetItemPriceString(ShopProductNames.BuyAllPlanes);
        totalCoinsText.text = allPlanePrice.ToString("N0");


        // When the shared countdown finishes, the timer area is hidden even while this popup stays
        // open.
        BuyPlanesInterface.onBuyAllPlanesTimerDone += TimerDone;



        Debug.Log(parent.name);
        //daca e in main interface sau in garaj
        if (parent.name == "TitleScreenInterface")
        {
            TimerDone();
        }else
        {
            // The time manager is borrowed from the parent interface, which must carry a
            // BuyPlanesInterface component on this path.
            buyAllPlanesTimeManager = parent.GetComponent<BuyPlanesInterface>().buyAllPlanesTimeManager;
            CheckTimeBuyAllPlanes();
        }
    }

    private void TimerDone()
    {
        timerText.transform.parent.gameObject.SetActive(false);
    }

    void CheckTimeBuyAllPlanes()
    {
        if (buyAllPlanesTimeManager.CheckIfExistInSave())
        {
            // Polls by method name from time zero every 0.3 seconds, so the method name string
            // must stay in step with UpdateBuyAllPlanesTime.
            InvokeRepeating("UpdateBuyAllPlanesTime", 0.0f, 0.3f);
        }
        else
        {
            timerText.transform.parent.gameObject.SetActive(false);
        }
    }

    private void UpdateBuyAllPlanesTime()
    {
        timerText.text = buyAllPlanesTimeManager.GetRemainingTime();
    }

    public override void PerformClickActionsPopup(GameObject button,int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            // The popup is disabled before closing so no further clicks reach it while it shuts
            // down.
            DisablePopup();
            ClosePopup();
        }
        if (button.name == "BuyAllPlanesButton")
        {
            // Input is blocked and a loading indicator shown until PurchaseComplete runs.
            DisablePopup();
            GeneralFunctions.StartLoadingIndicator();
            GameManager.Instance.Purchaser.BuyProduct(ShopProductNames.BuyAllPlanes, PurchaseComplete);
        }
    }


    private void PurchaseComplete(PurchaseStatus status, string error, ShopElement shopElement)
    {
        if (status == PurchaseStatus.Complete)
        {
            Debug.Log("AM CUMPARAT " + allPlanePrice);
            // The purchase is converted into enough coins to buy every plane, added to both the
            // current and the lifetime totals.
            GameStatus.TotalCoins += allPlanePrice;
            GameStatus.AllTimeCoins += allPlanePrice;
            GameStatus.SaveGameStatus();
            // Saving comes before the money-changed event so listeners react to already persisted
            // totals.
            GarageInterface.TriggerMoneyChangedEvent();
            ClosePopup();
        }
        // Runs on every outcome, including failure, so the indicator always stops and the popup
        // accepts clicks again.
        BuyProcessCompleted();
    }

    private void BuyProcessCompleted()
    {
        GeneralFunctions.StopLoadingIndicator();
        EnablePopup();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        BuyPlanesInterface.onBuyAllPlanesTimerDone -= TimerDone;
    }
}
