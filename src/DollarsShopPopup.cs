/*
 * Runs the shop popup. On Start it fills the localized labels and the product rows from the
 * purchaser, sizes the horizontal item strip and sets up two rewarded-video offers, each guarded
 * by a cooldown timer. PerformClickActionsPopup routes each click by button name to a purchase, a
 * rewarded video, a restore or closing the shop. A purchase sets a category flag in BuyItem and
 * disables the popup; PurchaseComplete later reads that flag to credit the right balance, saves
 * GameStatus and re-enables the popup. When a cooldown timer fires, its callback raises a static
 * event, and this popup's handler stops the countdown label and enables the video button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

//Manages the shop popup
public delegate void CanWatchRewardedVideoInDollarsShop();
public delegate void CanWatchRewardedVideoInCoinsShop();
public class DollarsShopPopup : GenericPopup {
    #region Structs
    /// <summary>
    /// One inspector row per product; name selects the purchaser item by its enum value, and
    /// value2Received is filled only for the holiday and Christmas packs, which grant two
    /// currencies.
    /// </summary>
    [Serializable]
    public struct ProductVariable
    {
        public ShopProductNames name;
        public Text valueReceived;
        public Text value2Received;
        public Text price;
        public Text buyText;
    }
    #endregion
    #region Public Variables
    #endregion
    #region SerializedFields
    /// <summary>
    /// Rows are filled by SetupTheShop and matched by their name field, so their order in the array
    /// does not matter.
    /// </summary>
    [SerializeField]
    private ProductVariable[] products;
    [SerializeField]
    private GameObject removeAdsButton;
    /// <summary>
    /// Parent of the scrollable items laid out by a HorizontalLayoutGroup; SetScroolRectDimmension
    /// reads its first child, so it must have at least one.
    /// </summary>
    [SerializeField]
    private RectTransform itemsHolder;
    /// <summary>
    /// The "Dollars" video feeds the freeCoins labels and the "Coins" video feeds the freeCredits
    /// labels; each price label also serves as the countdown display during a cooldown.
    /// </summary>
    [SerializeField]
    private Text freeCoinsText, freeCoinsPrizeText, freeCoinsPriceText;
    [SerializeField]
    private Text freeCreditsText, freeCreditsPrizeText, freeCreditsPriceText;
    [SerializeField]
    private Text shopText, restorePurchaseText;
    [SerializeField]
    private MyButton rewardButtonDollars, rewardButtonCoins;  
    [SerializeField]
    private GameObject restorePurchaseButton;
    #endregion
    #region Private Variables   
    /// <summary>
    /// Timers under the keys "RewardedVideo_Time_Dollars" and "RewardedVideo_Time_Coins", recreated
    /// each time a cooldown is checked or restarted.
    /// </summary>
    private TimeManager rewardedVideoDollarsTimeManager;
    private TimeManager rewardedVideoCoinsTimeManager;
    /// <summary>
    /// Five minutes (hours, minutes, seconds) between rewarded videos of each kind.
    /// </summary>
    private TimeSpan timeToWatchRewardedVideo = new TimeSpan(0, 5, 0);
    /// <summary>
    /// Shown with "N0" formatting, so 25000 appears with group separators, for example 25,000 in an
    /// English culture.
    /// </summary>
    private int rewardDollars = 25000;
    private int rewardCoins = 20;
    /// <summary>
    /// Fixed pack grants: PurchaseComplete adds the "Coins" amounts to TotalDollars and the
    /// "Credits" amounts to TotalCoins.
    /// </summary>
    private int holidayPackCoins = 10000000;
    private int holidayPackCredits = 100000;
    private int christmaspackCoins = 3000000;
    private int christmasPackCredits = 30000;
    /// <summary>
    /// Category of the purchase in progress, set by BuyItem and read, then cleared, by
    /// PurchaseComplete; the popup stays disabled until that callback, so only one purchase is
    /// pending at a time.
    /// </summary>
    private bool shopSoftCurrency = false;
    private bool shopHardCurrency = false;
    private bool shopAdsFree = false;
    #endregion

    #region Event declaration
    /// <summary>
    /// Static, so raising it runs the handler of every live shop popup; Start subscribes and
    /// OnDestroy unsubscribes, which keeps destroyed popups out of the invocation list.
    /// </summary>
    public static event CanWatchRewardedVideoInDollarsShop onCanWatchRewardedVideoInDollarsShop;
    /// <summary>
    /// Raises the event only when a handler is attached; it is called from the timer callback
    /// ReadyToWatchRewardedVideoDollars.
    /// </summary>
    public static void TriggerCanWatchRewardedVideoInDollarsShopEvent()
    {
        if (onCanWatchRewardedVideoInDollarsShop != null)
        {
            onCanWatchRewardedVideoInDollarsShop();
        }
    }

    /// <summary>
    /// Same pattern for the coins video, raised from ReadyToWatchRewardedVideoCoins.
    /// </summary>
    public static event CanWatchRewardedVideoInCoinsShop onCanWatchRewardedVideoInCoinsShop;
    public static void TriggerCanWatchRewardedVideoInCoinsShopEvent()
    {
        if (onCanWatchRewardedVideoInCoinsShop != null)
        {
            onCanWatchRewardedVideoInCoinsShop();
        }
    }
    #endregion

    #region Methods

    #region Unity Methods
    public override void Start()
    {
        base.Start();

        // Handlers are attached before the timer checks, so a timer that finishes while the popup
        // is open reaches it.
        onCanWatchRewardedVideoInDollarsShop += DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop;
        onCanWatchRewardedVideoInCoinsShop += DollarsShopPopup_onCanWatchRewardedVideoInCoinsShop;
        // Each check resets the price label to the Watch text and then either starts a countdown,
        // enables the video button or disables it.
        CheckTimeForRewardedVideoDollars();
        CheckTimeForRewardedVideoCoins();

        restorePurchaseText.text = TextLoaderManager.GetText(TextIds.RestorePurchase.ToString());
        shopText.text = TextLoaderManager.GetText(TextIds.Shop.ToString());

        freeCoinsText.text = TextLoaderManager.GetText(TextIds.Free.ToString()) + " " + TextLoaderManager.GetText(TextIds.Coins.ToString());
        freeCoinsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());

        freeCreditsText.text = TextLoaderManager.GetText(TextIds.Free.ToString()) + " " + TextLoaderManager.GetText(TextIds.Credits.ToString());
        freeCreditsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());

        // The prize labels show the fixed reward amounts from this class, not values from the
        // purchaser.
        freeCoinsPrizeText.text = rewardDollars.ToString("N0");
        freeCreditsPrizeText.text = rewardCoins.ToString("N0");

        //Analytics
        Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop:Initiate");

        //The scrool
        SetScroolRectDimmension();

        SetupTheShop();
    }



    /// <summary>
    /// Timer-finished handler for the coins video: it stops the 0.3-second countdown refresh
    /// started in CheckTimeForRewardedVideoCoins, enables the button and puts the Watch text back
    /// in place of the remaining time.
    /// </summary>
    private void DollarsShopPopup_onCanWatchRewardedVideoInCoinsShop()
    {
        CancelInvoke("ShowRemainingTimeCoins");
        rewardButtonCoins.interactable = true;
        freeCreditsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());
    }

    /// <summary>
    /// Counts the left padding twice (as both margins), plus every child at the first child's
    /// width, plus the spacing between neighbours. Example: padding.left 20, child width 200, 3
    /// children and spacing 10 give 40 + 600 + 20 = 660. This is added to the holder's existing
    /// sizeDelta.x so the scroll rect can reach all items.
    /// </summary>
    private void SetScroolRectDimmension()
    {
        float childWidth = itemsHolder.GetChild(0).GetComponent<RectTransform>().rect.width;
        float space = itemsHolder.GetComponent<HorizontalLayoutGroup>().spacing;

        float totalWidth = itemsHolder.GetComponent<HorizontalLayoutGroup>().padding.left * 2 +
                            childWidth * itemsHolder.childCount + space * (itemsHolder.childCount - 1);

        //We need the holder to have the proper width add it to the scroll rect
        itemsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(itemsHolder.GetComponent<RectTransform>().sizeDelta.x + totalWidth
                                                                          , itemsHolder.GetComponent<RectTransform>().sizeDelta.y);
    }


    /// <summary>
    /// Dollars counterpart of the coins handler: it cancels ShowRemainingTimeDollars, enables the
    /// button and restores the Watch label.
    /// </summary>
    private void DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop()
    {
        CancelInvoke("ShowRemainingTimeDollars");
        rewardButtonDollars.interactable = true;
        freeCoinsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());
    }


    //Set the items name,value and price
    void SetupTheShop(){
        // The restore purchase button is hidden whenever the shop is set up.
        restorePurchaseButton.SetActive(false);
        for (int i = 0; i < products.Length; i++){
            // Regular products take their value text and price from the purchaser by enum value.
            // The remove-ads row is filled only while ads are still shown; otherwise its button is
            // hidden.
            if (products[i].name != ShopProductNames.AdsFree){
                products[i].valueReceived.text = Singleton<GameManager>.Instance.Purchaser.GetItemValue((int)products[i].name);
                products[i].price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)products[i].name);
                products[i].buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            }
            else{                

                if (!GameStatus.AdsFree){
                    products[i].valueReceived.text = TextLoaderManager.GetText(TextIds.RemoveAds.ToString());
                    products[i].price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)products[i].name);
                    products[i].buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
                }
                else{
                    removeAdsButton.SetActive(false);
                }
            }

            // The packs also pass through the first branch; their received values are then
            // overwritten with the fixed local amounts so that both currencies appear.
            if (products[i].name == ShopProductNames.HollidayPack){
                products[i].valueReceived.text = holidayPackCoins.ToString("N0");
                products[i].value2Received.text = holidayPackCredits.ToString("N0");
                products[i].price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)products[i].name);
                products[i].buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            }

            if (products[i].name == ShopProductNames.CherstmasPack)
            {
                products[i].valueReceived.text = christmaspackCoins.ToString("N0");
                products[i].value2Received.text = christmasPackCredits.ToString("N0");
                products[i].price.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString((int)products[i].name);
                products[i].buyText.text = TextLoaderManager.GetText(TextIds.Buy.ToString());
            }
        }
    }


    /// <summary>
    /// Base handling runs first; each check below then compares the clicked button's name against
    /// one action.
    /// </summary>
    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        //Buttons named "Button_<id>" start the purchase of the product whose id is at the end of the name
        if (button.name.Contains("Button_"))
        {
            // For a name such as "Button_3", the text after the first underscore is parsed and
            // cast to the ShopProductNames value 3; if parsing fails, TryParse sets productID to
            // 0, not -1.
            int productID = -1;
            int.TryParse(button.name.Split('_')[1], out productID);

            BuyItem((ShopProductNames)productID);
        }

        //Buy the christmas pack
        if (button.name == "ChristmasButton")
            BuyItem(ShopProductNames.CherstmasPack);

        //Buy the holiday pack
        if (button.name == "HolidayButton")
            BuyItem(ShopProductNames.HollidayPack);

        //Close the shop
        if (button.name == "CloseButton")
        {
            // Closing loads the parent popup instead of calling ClosePopup.
            AssetsLoader.Load(PopupNames.ParentPopup.ToString());
        }

        //Ads button
        if (button.name == "WatchVideoDollarsButton")
        {
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("VideoWatched:ShopDollars");
            // The callback receives whether the video completed; VideoWatchedDollars pays out only
            // on completion.
            Advertisements.Instance.ShowRewardedVideo(VideoWatchedDollars);
        }

        //Ads button
        if (button.name == "WatchVideoCreditsButton")
        {
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("VideoWatched:ShopCoins");
            Advertisements.Instance.ShowRewardedVideo(VideoWatchedCoins);
        }

        if (button.name == "RestorePurchaseButton")
        {
            // The restore result arrives in CheckForRestore.
            Singleton<GameManager>.Instance.Purchaser.RestorePurchases(CheckForRestore);
        }
    }

    /// <summary>
    /// On a complete status, a non-consumable element sets AdsFree and a subscription sets
    /// Subscription, and the status is saved; any other status changes nothing.
    /// </summary>
    private void CheckForRestore(PurchaseStatus status, string error, ShopElement shopElement)
    {
        //Check if the restore worked
        if(status == PurchaseStatus.Complete)
        {
            if(shopElement.productType == UnityEngine.Purchasing.ProductType.NonConsumable)
            {
                GameStatus.AdsFree = true;
            }

            if(shopElement.productType == UnityEngine.Purchasing.ProductType.Subscription)
            {
                GameStatus.Subscription = true;
            }
  
            GameStatus.SaveGameStatus(false);
        }
    }

    /// <summary>
    /// On a completed video it adds rewardDollars to the current and all-time balances, saves, and
    /// signals the garage that money changed. Completed or not, a new timer is then created under
    /// the same key with the five-minute span, and the check runs again to update the button and
    /// label.
    /// </summary>
    private void VideoWatchedDollars(bool complete)
    {
        if (complete)
        {
            GameStatus.TotalDollars += rewardDollars;
            GameStatus.AllTimeDollars += rewardDollars;
            GameStatus.SaveGameStatus(false);

            GarageInterface.TriggerMoneyChangedEvent();
        }
        rewardedVideoDollarsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_Dollars", timeToWatchRewardedVideo, ReadyToWatchRewardedVideoDollars);
        CheckTimeForRewardedVideoDollars();
    }


    /// <summary>
    /// Three outcomes. If a saved timer exists, the label shows the countdown every 0.3 seconds,
    /// the button is disabled and the timer keeps writing to the save. If there is no saved timer
    /// but a video is ready, the timer is expired and the button is enabled. Otherwise the button
    /// stays disabled.
    /// </summary>
    private void CheckTimeForRewardedVideoDollars()
    {
        rewardedVideoDollarsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_Dollars", timeToWatchRewardedVideo, ReadyToWatchRewardedVideoDollars, false);
        freeCoinsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());
        //Check if there is already some save data => if there is write time count down
        if (rewardedVideoDollarsTimeManager.CheckIfExistInSave())
        {
            // The string must match ShowRemainingTimeDollars; the repeat is cancelled by the event
            // handler when the timer finishes.
            InvokeRepeating("ShowRemainingTimeDollars", 0, 0.3f);
            rewardButtonDollars.interactable = false;
            rewardedVideoDollarsTimeManager.InitWriteInSave();
        }
        //If there is no save data and the rewarded video is availible
        else if (Advertisements.Instance.IsRewardVideoAvailable())
        {
            rewardedVideoDollarsTimeManager.TimeExipre();
            rewardButtonDollars.interactable = true;
        }
        //No save data and rewarded video not ready
        else
            rewardButtonDollars.interactable = false;

    }

    /// <summary>
    /// Writes the timer's remaining time into the price label while the repeating invoke is active.
    /// </summary>
    private void ShowRemainingTimeDollars()
    {
        freeCoinsPriceText.text = rewardedVideoDollarsTimeManager.GetRemainingTime();
    }


    //Called after the timer goes off
    private void ReadyToWatchRewardedVideoDollars(string _name)
    {
        // Raising the static event lets every open shop popup re-enable its dollars video button.
        TriggerCanWatchRewardedVideoInDollarsShopEvent();
    }


    /// <summary>
    /// Coins counterpart of VideoWatchedDollars: it credits rewardCoins to TotalCoins and
    /// AllTimeCoins only on completion and restarts the coins cooldown either way.
    /// </summary>
    private void VideoWatchedCoins(bool complete)
    {
        if (complete)
        {
            GameStatus.TotalCoins += rewardCoins;
            GameStatus.AllTimeCoins += rewardCoins;
            GameStatus.SaveGameStatus(false);

            GarageInterface.TriggerMoneyChangedEvent();
        }
        rewardedVideoCoinsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_Coins", timeToWatchRewardedVideo, ReadyToWatchRewardedVideoCoins);
        CheckTimeForRewardedVideoCoins();
    }


    /// <summary>
    /// Mirrors CheckTimeForRewardedVideoDollars, using the coins timer, the coins button and the
    /// freeCredits label.
    /// </summary>
    private void CheckTimeForRewardedVideoCoins()
    {
        rewardedVideoCoinsTimeManager = Singleton<GameManager>.Instance.TimeManagerWrapper.CreateNewTimeManager("RewardedVideo_Time_Coins", timeToWatchRewardedVideo, ReadyToWatchRewardedVideoCoins, false);
        freeCreditsPriceText.text = TextLoaderManager.GetText(TextIds.Watch.ToString());
        //Check if there is already some save data => if there is write time count down
        if (rewardedVideoCoinsTimeManager.CheckIfExistInSave())
        {
            InvokeRepeating("ShowRemainingTimeCoins", 0, 0.3f);
            rewardButtonCoins.interactable = false;
            rewardedVideoCoinsTimeManager.InitWriteInSave();
        }
        //If there is no save data and the rewarded video is availible
        else if (Advertisements.Instance.IsRewardVideoAvailable())
        {
            rewardedVideoCoinsTimeManager.TimeExipre();
            rewardButtonCoins.interactable = true;
        }
        //No save data and rewarded video not ready
        else
            rewardButtonCoins.interactable = false;
    }

    /// <summary>
    /// Countdown refresh for the coins video, driven by the InvokeRepeating in
    /// CheckTimeForRewardedVideoCoins.
    /// </summary>
    private void ShowRemainingTimeCoins()
    {
        freeCreditsPriceText.text = rewardedVideoCoinsTimeManager.GetRemainingTime();
    }


    //Called after the timer goes off
    private void ReadyToWatchRewardedVideoCoins(string _name)
    {
        // Raising the static event lets every open shop popup re-enable its coins video button.
        TriggerCanWatchRewardedVideoInCoinsShopEvent();
    }


    /// <summary>
    /// Chooses the category flag from the enum name: names containing "Hard" credit TotalCoins,
    /// names containing "Ads" grant ad removal, and every other name credits TotalDollars with the
    /// element's value.
    /// </summary>
    private void BuyItem(ShopProductNames buttonName)
    {
        if (buttonName.ToString().Contains("Hard"))
            shopHardCurrency = true;
        else if (buttonName.ToString().Contains("Ads"))
            shopAdsFree = true;
        else
            shopSoftCurrency = true;
        
        Debug.Log("Buy Item");
        // The popup is disabled before the request is sent, so no second purchase can overwrite
        // the flags while this one is pending.
        BuyProcessStarted();
        Singleton<GameManager>.Instance.Purchaser.BuyProduct(buttonName, PurchaseComplete);
    }

    /// <summary>
    /// Purchaser callback. On a complete status it adds pack amounts by product name, then the
    /// element value according to the flags; ad removal also hides the button and the banner. It
    /// then saves, logs "Shop:" plus the product name and signals a money change. Any other status
    /// logs "Shop:Failed". In both cases the flags are cleared and the popup is re-enabled.
    /// </summary>
    void PurchaseComplete(PurchaseStatus status, string error, ShopElement shopElement)
    {
        if (status == PurchaseStatus.Complete)
        {
            if (shopElement.productName == ShopProductNames.HollidayPack)
            {
                GameStatus.TotalDollars += holidayPackCoins;
                GameStatus.AllTimeDollars += holidayPackCoins;

                GameStatus.TotalCoins += holidayPackCredits;
                GameStatus.AllTimeCoins += holidayPackCredits;
            }

            if (shopElement.productName == ShopProductNames.CherstmasPack)
            {
                GameStatus.TotalDollars += christmaspackCoins;
                GameStatus.AllTimeDollars += christmaspackCoins;

                GameStatus.TotalCoins += christmasPackCredits;
                GameStatus.AllTimeCoins += christmasPackCredits;
            }
            if(shopSoftCurrency)
            {                
                GameStatus.TotalDollars += shopElement.value;
                GameStatus.AllTimeDollars += shopElement.value;
            }

            if(shopHardCurrency)
            {                
                GameStatus.TotalCoins += shopElement.value;
                GameStatus.AllTimeCoins += shopElement.value;
            }

            if(shopAdsFree)
            {
                GameStatus.AdsFree = true;
                removeAdsButton.SetActive(false);
                Advertisements.Instance.HideBanner();
            }

            shopSoftCurrency = false;
            shopHardCurrency = false;
            shopAdsFree = false;

            GameStatus.SaveGameStatus(false);
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop:" + shopElement.productName.ToString());
            GarageInterface.TriggerMoneyChangedEvent();

        }
        else
        {
            Singleton<GameManager>.Instance.Analytics.NewDesignEvent("Shop:Failed");
        }
        shopSoftCurrency = false;
        shopHardCurrency = false;
        shopAdsFree = false;
        BuyProcessCompleted();
    }

    /// <summary>
    /// Shows the loading indicator and blocks popup input while the store responds;
    /// BuyProcessCompleted undoes both.
    /// </summary>
    void BuyProcessStarted()
    {
        GeneralFunctions.StartLoadingIndicator();
        DisablePopup();
    }

    void BuyProcessCompleted()
    {
        GeneralFunctions.StopLoadingIndicator();
        EnablePopup();
    }


    /// <summary>
    /// Unsubscribes from the static events so that raising them after this popup is gone does not
    /// call into it, then saves the game status once more.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        onCanWatchRewardedVideoInDollarsShop -= DollarsShopPopup_onCanWatchRewardedVideoInDollarsShop;
        onCanWatchRewardedVideoInCoinsShop -= DollarsShopPopup_onCanWatchRewardedVideoInCoinsShop;
        GameStatus.SaveGameStatus(false);
    }
    #endregion

    #endregion
}
