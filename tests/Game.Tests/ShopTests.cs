/*
 * Exercises the plane shop, the all-planes offer, the dollars shop and the special offer, reached
 * from the garage or the title screen. StartGarage registers a graphics prefab per plane and the
 * shop prefabs under the names the taps use. The Open helpers reach each shop, and Texts, Buttons
 * and Plane read back what is shown. Billing settles a purchase only when told to pay, so the
 * tests can check that an unpaid purchase grants nothing, and a new GameStatusTracker reads what
 * was saved.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Set by StartGarage and used by later taps and checks in the same test.
    /// </summary>
    GarageInterface garage;

    /// <summary>
    /// Read on each use, so it reflects the live status after any purchase.
    /// </summary>
    GameStatusTracker Status => Singleton<GameManager>.Instance.GameStatus;

    // The garage, a blank model for every plane, the shop prefabs.
    void StartGarage()
    {
        foreach (PlaneName plane in Enum.GetValues(typeof(PlaneName)))
        {
            // Renamed to its plane's graphics name so a spawned copy reads, for example,
            // Fokker-Graphics(Clone), which Plane compares.
            Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + plane + "-Graphics").name = plane + "-Graphics";
        }
        garage = Prefabs.StartGame();
        // The names right of each equals sign are the button names that Buttons and Click look
        // for.
        BuyPlanesInterface shop = Prefabs.Screen<BuyPlanesInterface>("buyCoinsPlaneButton=BuyCoinsPlaneButton",
            "buyCreditsPlaneButton=BuyCreditsPlaneButton", "selectPlaneButton=SelectPlaneButton", "shareButton=ShareButton", "subscribeButton=SubscribeButton");
        Array.ForEach(new[] { "topSpeedChar", "rangeChar", "weightChar", "seatsChar" }, row => Prefabs.Rows(shop, row));
        Array.ForEach(new[] { "LeftArrowButton", "RightArrowButton" }, name => Prefabs.Button(shop, name));
        // The countdown label is moved under its holder, so showing or hiding the holder shows or
        // hides the countdown.
        Prefabs.Get<Text>(shop, "timerText").transform.SetParent(Prefabs.Get<GameObject>(shop, "allPlanesTimerHolder").transform);
        BuyAllPlanesPopup offer = Prefabs.Popup<BuyAllPlanesPopup>();
        Prefabs.Get<Text>(offer, "timerText").transform.SetParent(Prefabs.Child(offer.transform, "TimerHolder").transform);
        DollarsShopPopup dollars = Prefabs.Popup<DollarsShopPopup>("removeAdsButton=Button_1", "restorePurchaseButton=RestorePurchaseButton",
            "rewardButtonDollars=WatchVideoDollarsButton", "rewardButtonCoins=WatchVideoCreditsButton");
        // One row per ShopProductNames value; its texts are read as products0price,
        // products4valueReceived and so on.
        Prefabs.Rows(dollars, "products", Enum.GetValues(typeof(ShopProductNames)));
        Prefabs.Get<GameObject>(dollars, "removeAdsButton").AddComponent<MyButton>();
        Prefabs.Get<GameObject>(dollars, "restorePurchaseButton").AddComponent<MyButton>();
        RectTransform items = Prefabs.Get<RectTransform>(dollars, "itemsHolder");
        items.gameObject.AddComponent<HorizontalLayoutGroup>();
        // Button_0, ChristmasButton and HolidayButton sit in the items holder and are the product
        // purchases the tests click.
        Array.ForEach(new[] { "Button_0", "ChristmasButton", "HolidayButton" }, name => Prefabs.Button(items, name).gameObject.AddComponent<RectTransform>());
        Prefabs.Button(dollars, "CloseButton");
    }

    // The plane shop from the garage (after the given garage taps), in imperial units.
    BuyPlanesInterface OpenPlaneShop(params string[] garageButtons)
    {
        StartGarage();
        // Imperial units make speeds read MPH; half a second of steps lets the change from garage
        // to shop finish before the shop is read.
        Singleton<GameManager>.Instance.SettingsManager.Metric = Metrics.Imperial;
        Array.ForEach(garageButtons, name => Prefabs.Tap(garage, name));
        Prefabs.Tap(garage, "ChangePlaneButton");
        Host.Steps(0.5f);
        return Prefabs.Current<BuyPlanesInterface>();
    }

    DollarsShopPopup OpenDollarsShop()
    {
        StartGarage();
        Prefabs.Tap(garage, "CreditsButton");
        return Prefabs.Open<DollarsShopPopup>();
    }

    // A popup over the title screen (missing: a bare one), reached by the garage's MainMenuButton.
    T OverTitleScreen<T>(string popup) where T : GenericPopup
    {
        StartGarage();
        // Here the title screen prefab carries only a GenericInterfaceController, which becomes
        // the popup's parent.
        Prefabs.Make<GenericInterfaceController>("Interfaces/TitleScreenInterface");
        Prefabs.Tap(garage, "MainMenuButton");
        Host.Steps(0.5f);
        Singleton<GameManager>.Instance.AssetsLoader.Load(popup, Prefabs.Current<GenericInterfaceController>());
        Host.Step();
        return Prefabs.Open<T>();
    }

    // The named labels' texts.
    static string Texts(Component screen, params string[] names) =>
        string.Join(" ", Array.ConvertAll(names, name => Prefabs.Find(screen.transform, name).GetComponent<Text>().text));

    // The plane shop's buttons on show.
    static string Buttons(Component shop) => string.Join(" ", Array.FindAll(new[] { "BuyCoinsPlaneButton", "BuyCreditsPlaneButton", "SelectPlaneButton",
        "ShareButton", "SubscribeButton" }, name => Prefabs.Shown(shop, name)));

    static string Plane() => GarageProperties.Instance.GetPlaneVisual().name;

    static void Step(Component screen, string arrow, int times)
    {
        // Each step clicks once, then runs a second of frames so the browse finishes before the
        // next click.
        for (int i = 0; i < times; i++)
        {
            Prefabs.Click(screen, arrow);
            Host.Steps(1f);
        }
    }

    [Fact]
    public void ArrowsBrowseAndWrapAndTheSharedFokkerIsSelected()
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        // The shop opens on a plane priced 100,000 that offers only Select.
        Assert.Equal("100,000", Prefabs.Text(shop, "priceCoinsText"));
        Assert.Equal("SelectPlaneButton", Buttons(shop));
        Prefabs.Click(shop, "RightArrowButton");
        Prefabs.Click(shop, "RightArrowButton");
        Assert.Equal("Embraer195-Graphics(Clone)", Plane());
        Assert.Equal("150,000 1,500 540 MPH 2,485", Texts(shop, "priceCoinsText", "priceCreditsText", "topSpeedChar0valueText", "topSpeedChar0valueUnitText", "rangeChar0valueText"));
        // The top speed ring is filled to 540 over 1553, checked to four decimals.
        Assert.Equal(540f / 1553f, Prefabs.Find(shop.transform, "topSpeedChar0circleImage").GetComponent<Image>().fillAmount, 4);
        Assert.Equal("BuyCoinsPlaneButton BuyCreditsPlaneButton", Buttons(shop));
        // Lets the two quick clicks above settle before stepping.
        Host.Steps(1f);
        // Four steps left from Embraer195 wrap round to the B2Bomber, which offers only Subscribe;
        // two steps right from there reach a plane offering only Share.
        Step(shop, "LeftArrowButton", 4);
        Assert.Equal("B2Bomber-Graphics(Clone)", Plane());
        Assert.Equal("SubscribeButton", Buttons(shop));
        Step(shop, "RightArrowButton", 2);
        Assert.Equal("ShareButton", Buttons(shop));
        // Sharing grants that plane, so Share gives way to Select; selecting saves Fokker as the
        // selected plane and returns to the garage.
        Prefabs.Click(shop, "ShareButton");
        Assert.Equal("SelectPlaneButton", Buttons(shop));
        Prefabs.Click(shop, "SelectPlaneButton");
        Host.Steps(0.5f);
        Assert.Equal(PlaneName.Fokker, new GameStatusTracker().SelectedPlane);
        Assert.Equal("Fokker-Graphics(Clone)", Plane());
        Assert.NotNull(Prefabs.Current<GarageInterface>());
    }

    [Theory]
    [InlineData("BuyCoinsPlaneButton", "0 3500")]
    [InlineData("BuyCreditsPlaneButton", "350000 0")]
    public void BuyingNeedsThePriceThenAddsSelectsAndSavesThePlane(string button, string moneyLeft)
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        // Each balance is one short, at 349,999 and 3,499, so the first click fails, leaves both
        // untouched and opens the dollars shop, which is closed again.
        Status.TotalDollars = 349999;
        Status.TotalCoins = 3499;
        Step(shop, "RightArrowButton", 5);
        Prefabs.Click(shop, button);
        Assert.False(Status.OwnedPlane(PlaneName.Antonov));
        Assert.Equal("349999 3499", Status.TotalDollars + " " + Status.TotalCoins);
        Prefabs.Click(Prefabs.Open<DollarsShopPopup>(), "CloseButton");
        // Now 350,000 and 3,500: BuyCoinsPlaneButton spends the 350,000 TotalDollars, leaving 0
        // 3500, and BuyCreditsPlaneButton spends the 3,500 TotalCoins, leaving 350000 0.
        Status.TotalDollars++;
        Status.TotalCoins++;
        PlaneVisuals browsed = GarageProperties.Instance.GetPlaneVisual();
        // The browsed model is painted red before buying; a saved first body colour with red at 1
        // shows the purchase keeps the colour shown.
        browsed.bodyColor.material.SetColor("_Color", Color.red);
        Prefabs.Click(shop, button);
        Host.Steps(0.5f);
        GameStatusTracker saved = new GameStatusTracker();
        Assert.Equal(moneyLeft, saved.TotalDollars + " " + saved.TotalCoins);
        Assert.Equal(1f, saved.GetMyPlaneVisualUpgrade(PlaneName.Antonov).bodyColors[0].r);
        // Buying also selects the Antonov, sets the special-offer entry count to 10, sets the
        // achievement key and replaces the browsed model with a new Antonov copy.
        Assert.Equal("Antonov 10", saved.SelectedPlane + " " + saved.NumberOfGameEntriesToShowSpecialOffer);
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement_achievement_trying_new_things"));
        Assert.NotSame(browsed, GarageProperties.Instance.GetPlaneVisual());
        Assert.Equal("Antonov-Graphics(Clone)", Plane());
    }

    [Fact]
    public void AShareFromTheGarageGivesTheFokkerAndNoOtherPlane()
    {
        // After the garage share, one step right shows a plane the player still does not own, the
        // Embraer195, and two steps back left show the Fokker, which the player owns.
        BuyPlanesInterface shop = OpenPlaneShop("FacebookButton");
        Step(shop, "RightArrowButton", 1);
        Assert.False(Status.OwnedPlane(PlaneName.Embraer195));
        Step(shop, "LeftArrowButton", 2);
        Assert.True(Status.OwnedPlane(PlaneName.Fokker));
        // Saved when the app closes.
        Application.Quit();
        Assert.True(new GameStatusTracker().OwnedPlane(PlaneName.Fokker));
    }

    [Fact]
    public void BuyAllPlanesShowsTheOfferAndOnlyAPaidOneGivesTheTotal()
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Prefabs.Tap(shop, "BuyAllPlanesButton");
        Host.Step();
        BuyAllPlanesPopup offer = Prefabs.Open<BuyAllPlanesPopup>();
        // The offer shows the 6,800,000 coin total with its prices and discount; the timer is a
        // half-hour countdown that has just started, reading 00:30:00 or 00:29 and some seconds.
        Assert.Equal("6,800,000 $69 $29 41 BUY NOW $39.99", Texts(offer, "totalCoinsText", "oldPrice", "youSevaPrice", "discount", "buttonText"));
        Assert.Matches("^00:(29:[0-5][0-9]|30:00)$", Prefabs.Text(offer, "timerText"));
        Assert.True(Prefabs.Shown(offer, "TimerHolder"));
        // Unpaid, the first tap leaves TotalCoins at 10; after Billing.PayNext the click grants
        // 6,800,000, so 6,800,010 is saved and shown in the top bar, and the offer closes.
        Prefabs.Tap(offer, "BuyAllPlanesButton");
        Assert.Equal(10, Status.TotalCoins);
        Billing.PayNext();
        Prefabs.Click(offer, "BuyAllPlanesButton");
        Assert.Equal(6800010, new GameStatusTracker().TotalCoins);
        Assert.Equal("6,800,010", Prefabs.Text(shop, "creditsTopBarText"));
        Assert.Null(Prefabs.Open<BuyAllPlanesPopup>());
    }

    [Fact]
    public void BuyAllPlanesFromTheTitleScreenShowsNoCountdown()
    {
        BuyAllPlanesPopup offer = OverTitleScreen<BuyAllPlanesPopup>(PopupNames.BuyAllPlanesPopup.ToString());
        Assert.Equal("6,800,000", Prefabs.Text(offer, "totalCoinsText"));
        // Opened over the title screen, the same offer hides its timer holder.
        Assert.False(Prefabs.Shown(offer, "TimerHolder"));
    }

    [Fact]
    public void DollarsShopShowsProductsAndPaidOnesGiveTheirAmounts()
    {
        DollarsShopPopup shop = OpenDollarsShop();
        Assert.Equal("300,000 $2.99 REMOVE ADS 10,000,000 100,000 $19.99", Texts(shop, "products0valueReceived", "products0price",
            "products1valueReceived", "products4valueReceived", "products4value2Received", "products4price"));
        // Billing.Paying is set so the purchases below all pay.
        Billing.Paying = true;
        Prefabs.Click(shop, "Button_0");
        // Button_0 adds 300,000 to the 10 TotalCoins, which the garage shows as credits.
        Assert.Equal("300,010", Prefabs.Text(garage, "creditsValueText"));
        Prefabs.Click(shop, "Button_1");
        // Buying ad removal hides its button and the banner.
        Assert.False(Prefabs.Shown(shop, "Button_1") || Advertisements.Instance.BannerShown);
        Prefabs.Click(shop, "ChristmasButton");
        GameStatusTracker saved = new GameStatusTracker();
        // From the starting 100,000, ChristmasButton brings TotalDollars to 3,600,000, and
        // TotalCoins ends 30,000 above the 300,010 reached after Button_0.
        Assert.Equal("True 3600000 330010", saved.AdsFree + " " + saved.TotalDollars + " " + saved.TotalCoins);
        Assert.Equal("3,600,000", Prefabs.Text(garage, "coinsValueText"));
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndLeavesNoCategoryForTheNext()
    {
        DollarsShopPopup shop = OpenDollarsShop();
        Prefabs.Click(shop, "Button_0");
        Assert.Equal(10, Status.TotalCoins);
        Assert.Contains("Analytics design event: Shop:Failed", Host.Logs);
        Billing.PayNext();
        // The next paid purchase grants only its own amounts: 11,000,000 TotalDollars over 100,000
        // and 100,000 TotalCoins over 10, with nothing from the failed Button_0.
        Prefabs.Click(shop, "HolidayButton");
        Assert.Equal("11100000 100010", Status.TotalDollars + " " + Status.TotalCoins);
    }

    // The code hides RestorePurchaseButton on opening; the test taps it all the same.
    [Fact]
    public void VideosPayOnceEachRestoreAsksTheStoreCloseReturns()
    {
        DollarsShopPopup shop = OpenDollarsShop();
        Prefabs.Click(shop, "WatchVideoDollarsButton");
        // A watched dollars video starts a countdown of about five minutes on its price label, so
        // the second click pays nothing.
        Assert.Matches("^00:0[45]:[0-5][0-9]$", Prefabs.Text(shop, "freeCoinsPriceText"));
        Prefabs.Click(shop, "WatchVideoDollarsButton");
        Prefabs.Click(shop, "WatchVideoCreditsButton");
        Host.Steps(1f);
        // One dollars video and one coins video: 100,000 plus 25,000, and 10 plus 20.
        Assert.Equal("125000 30", Status.TotalDollars + " " + Status.TotalCoins);
        // The store reports ad removal as owned, so restoring sets AdsFree.
        Billing.Owned.Add(ShopProductNames.AdsFree.ToString());
        Prefabs.Click(shop, "RestorePurchaseButton");
        Assert.True(Status.AdsFree);
        Prefabs.Click(shop, "CloseButton");
        Assert.Null(Prefabs.Open<DollarsShopPopup>());
        // Closing the shop hands control back to the garage, with its buttons on and no popup
        // counted.
        Assert.True(garage.buttonsAreEnabled && !garage.popUpIsActive);
    }

    [Fact]
    public void SpecialOfferShowsThePackPricesAndOpensTheDollarsShop()
    {
        // Registered before OverTitleScreen so the load by type name finds a prefab.
        Prefabs.Popup<SpecialOfferPopup>();
        SpecialOfferPopup offer = OverTitleScreen<SpecialOfferPopup>(typeof(SpecialOfferPopup).Name);
        Assert.Equal("$9.99 $19.99", Prefabs.Text(offer, "price1") + " " + Prefabs.Text(offer, "price2"));
        // The buy button opens the dollars shop over the offer; once that shop and then the offer
        // are closed, the title screen counts no popup.
        Prefabs.Tap(offer, "BuyPlaneButton");
        Prefabs.Click(Prefabs.Open<DollarsShopPopup>(), "CloseButton");
        Prefabs.Tap(offer, "CloseButton");
        Assert.Null(Prefabs.Open<SpecialOfferPopup>());
        Assert.False(Prefabs.Current<GenericInterfaceController>().popUpIsActive);
    }
}
