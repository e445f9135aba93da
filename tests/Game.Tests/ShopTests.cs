using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    GarageInterface garage;

    GameStatusTracker Status { get { return Singleton<GameManager>.Instance.GameStatus; } }

    // The garage, a blank model for every plane, and the plane shop's prefab.
    void StartGarage()
    {
        garage = Prefabs.StartGame();
        foreach (PlaneName plane in Enum.GetValues(typeof(PlaneName)))
        {
            Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + plane + "-Graphics").name = plane + "-Graphics";
        }
        BuyPlanesInterface shop = Prefabs.Screen<BuyPlanesInterface>("buyCoinsPlaneButton=BuyCoinsPlaneButton", "buyCreditsPlaneButton=BuyCreditsPlaneButton",
            "selectPlaneButton=SelectPlaneButton", "shareButton=ShareButton", "subscribeButton=SubscribeButton");
        foreach (string name in new[] { "topSpeedChar", "rangeChar", "weightChar", "seatsChar" })
        {
            Rows(shop, name);
        }
        Prefabs.Get<Text>(shop, "timerText").transform.SetParent(Prefabs.Get<GameObject>(shop, "allPlanesTimerHolder").transform);
        foreach (string name in new[] { "LeftArrowButton", "RightArrowButton", "BuyAllPlanesButton", "BackButton" })
        {
            Prefabs.Button(shop, name);
        }
    }

    BuyPlanesInterface OpenPlaneShop(params string[] garageButtons)
    {
        StartGarage();
        Singleton<GameManager>.Instance.SettingsManager.Metric = Metrics.Imperial;
        foreach (string name in garageButtons)
        {
            Prefabs.Button(garage, name);
            Prefabs.Click(garage, name);
        }
        Prefabs.Button(garage, "ChangePlaneButton");
        Prefabs.Click(garage, "ChangePlaneButton");
        Host.Steps(0.5f);
        return Prefabs.Current<BuyPlanesInterface>();
    }

    // Fills the placeholders of a [Serializable] row (struct or struct array) of a prefab, as its inspector would.
    static void Rows(Component prefab, string field, params ShopProductNames[] names)
    {
        FieldInfo info = prefab.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        Type type = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType;
        Array rows = Array.CreateInstance(type, Math.Max(1, names.Length));
        for (int i = 0; i < rows.Length; i++)
        {
            object row = Activator.CreateInstance(type);
            foreach (FieldInfo part in type.GetFields())
            {
                object value = typeof(Component).IsAssignableFrom(part.FieldType) ? Prefabs.Child(prefab.transform, field + i + part.Name).AddComponent(part.FieldType)
                    : (object)(names.Length > 0 ? names[i] : null);
                part.SetValue(row, value);
            }
            rows.SetValue(row, i);
        }
        info.SetValue(prefab, info.FieldType.IsArray ? rows : rows.GetValue(0));
    }

    static T Row<T>(Component screen, string field, string part)
    {
        object row = Prefabs.Get<object>(screen, field);
        return (T)row.GetType().GetField(part).GetValue(row);
    }

    static bool Shown(Component screen, string name)
    {
        return Prefabs.Find(screen.transform, name).gameObject.activeSelf;
    }

    void Step(Component screen, string arrow, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Prefabs.Click(screen, arrow);
            Host.Steps(1f);
        }
    }

    [Fact]
    public void ArrowsBrowseThePlanesByPriceAndWrap()
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Assert.Equal("100,000", Prefabs.Text(shop, "priceCoinsText"));
        Assert.True(Shown(shop, "SelectPlaneButton"));
        Assert.False(Shown(shop, "BuyCoinsPlaneButton"));

        Prefabs.Click(shop, "RightArrowButton");
        Prefabs.Click(shop, "RightArrowButton");
        Assert.Equal("Embraer195-Graphics(Clone)", GarageProperties.Instance.GetPlaneVisual().name);
        Assert.Equal("150,000", Prefabs.Text(shop, "priceCoinsText"));
        Assert.Equal("1,500", Prefabs.Text(shop, "priceCreditsText"));
        Assert.Equal("540", Row<Text>(shop, "topSpeedChar", "valueText").text);
        Assert.Equal("MPH", Row<Text>(shop, "topSpeedChar", "valueUnitText").text);
        Assert.Equal(540f / 1553f, Row<Image>(shop, "topSpeedChar", "circleImage").fillAmount, 4);
        Assert.Equal("2,485", Row<Text>(shop, "rangeChar", "valueText").text);
        Assert.True(Shown(shop, "BuyCoinsPlaneButton") && Shown(shop, "BuyCreditsPlaneButton"));
        Assert.False(Shown(shop, "SelectPlaneButton"));

        Host.Steps(1f);
        Step(shop, "LeftArrowButton", 2);
        Assert.Equal("Fokker-Graphics(Clone)", GarageProperties.Instance.GetPlaneVisual().name);
        Assert.True(Shown(shop, "ShareButton"));
        Assert.False(Shown(shop, "BuyCoinsPlaneButton") || Shown(shop, "SelectPlaneButton"));
        Step(shop, "LeftArrowButton", 2);
        Assert.Equal("B2Bomber-Graphics(Clone)", GarageProperties.Instance.GetPlaneVisual().name);
        Assert.True(Shown(shop, "SubscribeButton"));
        Assert.False(Shown(shop, "BuyCoinsPlaneButton"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BuyingWithExactlyThePriceAddsSelectsAndSavesThePlane(bool dollars)
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Status.TotalDollars = 350000;
        Status.TotalCoins = 3500;
        Step(shop, "RightArrowButton", 5);
        PlaneVisuals browsed = GarageProperties.Instance.GetPlaneVisual();
        Prefabs.Click(shop, dollars ? "BuyCoinsPlaneButton" : "BuyCreditsPlaneButton");
        Host.Steps(0.5f);
        Assert.NotSame(browsed, GarageProperties.Instance.GetPlaneVisual());
        GameStatusTracker saved = new GameStatusTracker();
        Assert.Equal(dollars ? 0 : 350000, saved.TotalDollars);
        Assert.Equal(dollars ? 3500 : 0, saved.TotalCoins);
        Assert.True(saved.OwnedPlane(PlaneName.Antonov));
        Assert.Equal(PlaneName.Antonov, saved.SelectedPlane);
        Assert.Equal(10, saved.NumberOfGameEntriesToShowSpecialOffer);
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement_achievement_trying_new_things"));
        Assert.NotNull(Prefabs.Current<GarageInterface>());
        Assert.Equal("Antonov-Graphics(Clone)", GarageProperties.Instance.GetPlaneVisual().name);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OneLessThanThePriceOpensTheDollarsShopAndChangesNothing(bool dollars)
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Prefabs.Popup<DollarsShopPopup>();
        Status.TotalDollars = 149999;
        Status.TotalCoins = 1499;
        Step(shop, "RightArrowButton", 1);
        Prefabs.Click(shop, dollars ? "BuyCoinsPlaneButton" : "BuyCreditsPlaneButton");
        Assert.NotNull(Prefabs.Open<DollarsShopPopup>());
        Assert.Equal(149999, Status.TotalDollars);
        Assert.Equal(1499, Status.TotalCoins);
        Assert.False(Status.OwnedPlane(PlaneName.Embraer195));
        Assert.Equal(PlaneName.Bombardier, Status.SelectedPlane);
    }

    [Fact]
    public void SelectingAnOwnedPlaneSavesItAsSelected()
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Step(shop, "RightArrowButton", 1);
        Status.BuyPlane(new MyPlane(PlaneName.Embraer195, Status.GetMyPlaneVisualUpgrade(PlaneName.Bombardier)));
        Prefabs.Click(shop, "SelectPlaneButton");
        Host.Steps(0.5f);
        Assert.Equal(PlaneName.Embraer195, new GameStatusTracker().SelectedPlane);
        Assert.Equal("Embraer195-Graphics(Clone)", GarageProperties.Instance.GetPlaneVisual().name);
    }

    [Fact]
    public void SharingOnFacebookGivesTheFokker()
    {
        BuyPlanesInterface shop = OpenPlaneShop();
        Step(shop, "LeftArrowButton", 1);
        Prefabs.Click(shop, "ShareButton");
        Assert.True(Status.OwnedPlane(PlaneName.Fokker));
        Assert.True(Shown(shop, "SelectPlaneButton"));
        Assert.False(Shown(shop, "ShareButton"));
    }

    [Fact]
    public void AShareFromTheGarageGivesTheFokkerAndNoOtherPlane()
    {
        BuyPlanesInterface shop = OpenPlaneShop("FacebookButton");
        Step(shop, "RightArrowButton", 1);
        Assert.False(Status.OwnedPlane(PlaneName.Embraer195));
        Assert.True(Shown(shop, "BuyCoinsPlaneButton"));
        Step(shop, "LeftArrowButton", 2);
        Assert.True(Status.OwnedPlane(PlaneName.Fokker));
        Assert.True(Shown(shop, "SelectPlaneButton"));
    }
}
