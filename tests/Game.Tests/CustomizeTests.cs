/*
 * Tests the garage view and the customise menus end to end by building blank plane models,
 * starting the game through Prefabs, tapping and clicking named buttons and letting frames pass
 * with Host.Step and Host.Steps. The texts menu is driven by the touch keyboard its write button
 * opens, and checks cover the shown texts, colours and coin balance, and what is saved. Each test
 * makes its plane model before StartGame. A screen is passed to Prefabs.Screen before the tap that
 * opens it. Most clicks then need a frame, or a second of frames, before the new screen is read or
 * the camera has moved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CustomizeTests : GameTest
{
    /// <summary>
    /// Status and Garage read the singletons on every access, so they follow whichever instance is
    /// current, including after Host.Reset.
    /// </summary>
    static GameStatusTracker Status { get { return Singleton<GameManager>.Instance.GameStatus; } }

    static GarageProperties Garage { get { return Singleton<GarageProperties>.Instance; } }

    // A plane's blank model; its right wing and body texts sit apart, where the camera goes to read them.
    static PlaneVisuals Model(PlaneName plane)
    {
        // The path comes from the enum's name, so PlaneName.Bombardier loads
        // "Airplanes/Graphics/Bombardier-Graphics".
        PlaneVisuals model = Prefabs.Make<PlaneVisuals>("Airplanes/Graphics/" + plane + "-Graphics");
        // The tests expect rotateAroundPoint at exactly these two points when the right wing or
        // body slot is chosen, so changing them means changing those asserts.
        model.rightWingText.transform.localPosition = new Vector3(8, 1, 0);
        model.bodyRightText.transform.localPosition = new Vector3(0, 2, -3);
        return model;
    }

    // The game's start with the selected plane in the garage, then the customise menu from the garage.
    static CustomizeInterface OpenMenu()
    {
        Model(PlaneName.Bombardier);
        GarageInterface garage = Prefabs.StartGame();
        // Prefabs.Screen for the menu comes before the tap on CustomizeButton, and one Host.Step
        // lets it open before Prefabs.Current reads it.
        Prefabs.Screen<CustomizeInterface>();
        Prefabs.Tap(garage, "CustomizeButton");
        Host.Step();
        return Prefabs.Current<CustomizeInterface>();
    }

    static CustomizeTextInterface OpenTexts(CustomizeInterface menu)
    {
        // The test clicks the texts screen's buttons by the right-hand names of these pairs.
        Prefabs.Screen<CustomizeTextInterface>("buyColorTextButton=ApplyTextColorButton", "buyTextButton=ApplyTextButton",
            "discardTextButton=DiscardTextButton", "writeTextButton=WriteButton");
        Prefabs.Tap(menu, "CustomizeTextButton");
        Host.Step();
        CustomizeTextInterface texts = Prefabs.Current<CustomizeTextInterface>();
        Prefabs.Button(texts, "LeftArrow");
        Prefabs.Button(texts, "RightArrow");
        return texts;
    }

    // Types into the touch keyboard the slot opens, then finishes it.
    static void Type(CustomizeTextInterface texts, string text)
    {
        // The step after setting the text lets the screen pick it up while the keyboard is still
        // open. The step after Done ends the edit, which is when the apply and discard buttons
        // show.
        Prefabs.Click(texts, "WriteButton");
        TouchScreenKeyboard.Last.text = text;
        Host.Step();
        TouchScreenKeyboard.Last.status = TouchScreenKeyboard.Status.Done;
        Host.Step();
    }

    [Fact]
    public void GarageShowsTheSelectedPlaneWithItsLookAndOrbitsOnADrag()
    {
        Model(PlaneName.Bombardier).gameObject.AddComponent<PhotonView>();
        GarageInterface garage = Prefabs.StartGame();
        // The garage holds one copy of the model, and that copy has no PhotonView even though the
        // model was given one.
        Transform plane = Garage.planeHolder.GetChild(0);
        Assert.Equal(1, Garage.planeHolder.childCount);
        Assert.Null(plane.GetComponent<PhotonView>());
        Assert.Equal(LayerMask.NameToLayer("Garage"), Prefabs.Find(plane, "rightWingText").gameObject.layer);
        Assert.Equal(Color.black, Garage.GetPlaneVisual().rightWingText.color);
        Assert.True(Garage.floorReflection.enabled);
        // The Bombardier's garage camera: 25 away at 45 degrees, 5 high.
        Assert.Equal(17.7f, Garage.cameraHolder.localPosition.x, 0.2f);
        Assert.Equal(5f, Garage.cameraHolder.localPosition.y, 0.1f);

        // One touch dragged by (30, 100), held for a second of frames, lifts the camera from 5 to
        // between 19.5 and 20 and swings it to negative x and z.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(30, 100) });
        Host.Steps(1f);
        Vector3 moved = Garage.cameraHolder.localPosition;
        Assert.InRange(moved.y, 19.5f, 20f);
        Assert.True(moved.x < 0 && moved.z < 0);
        // Without a popup the orbit keeps the camera: a reset does not pull it away.
        Garage.ResetCameraPosition();
        Host.Steps(1f);
        Assert.InRange(Garage.cameraHolder.localPosition.y, 19.5f, 20f);
        // A popup over the garage holds the input: the drag no longer turns the camera, and a reset brings it home.
        Prefabs.Click(garage, "WatchVideoButton");
        Garage.ResetCameraPosition();
        Host.Steps(1f);
        Assert.Equal(Vector3.zero, Garage.cameraHolder.localPosition);

        // The quality change alone is not checked: ShowGarage(true) is called after it, and only
        // then is the reflection off.
        Singleton<GameManager>.Instance.SettingsManager.QualityLevel = QualityLevel.Low;
        Garage.ShowGarage(true);
        Assert.False(Garage.floorReflection.enabled);
    }

    [Fact]
    public void CustomizeMenuShowsBalancesFollowsTheShopAndLeadsOn()
    {
        CustomizeInterface menu = OpenMenu();
        // Balances show with thousands separators, starting at 100,000 coins and 10 credits.
        Assert.Equal("100,000", Prefabs.Text(menu, "coinsValueText"));
        Assert.Equal("10", Prefabs.Text(menu, "creditsValueText"));
        Prefabs.Shop();
        foreach (string name in new[] { "CreditsButton", "CustomizePaintButton", "BackButton" })
        {
            Prefabs.Button(menu, name);
        }

        Prefabs.Click(menu, "CreditsButton");
        DollarsShopPopup shop = Prefabs.Open<DollarsShopPopup>();
        Prefabs.Click(shop, "WatchVideoDollarsButton");
        // The shop's video adds 25,000 coins (100,000 to 125,000), and the menu behind the popup
        // updates while the popup is open.
        Assert.Equal("125,000", Prefabs.Text(menu, "coinsValueText"));
        Prefabs.Click(shop, "CloseButton");
        Host.Steps(1f);

        Prefabs.Click(menu, "CustomizePaintButton");
        // No Prefabs.Screen call is made for CustomizePaintInterface, so the click only logs the
        // missing prefab.
        Assert.Contains("Missing prefab Interfaces/CustomizePaintInterface", Host.Logs);
        Prefabs.Click(menu, "BackButton");
        Assert.NotNull(Prefabs.Current<GarageInterface>());
    }

    [Fact]
    public void WingTextAndColourShowAtOnceArePaidForAndKeptAfterARestart()
    {
        CustomizeTextInterface texts = OpenTexts(OpenMenu());
        // A second of frames lets the view settle on the right wing text, the first slot, at (8,
        // 1, 0).
        Host.Steps(1f);
        Assert.Equal(new Vector3(8, 1, 0), Garage.rotateAroundPoint.position);
        PlaneVisuals look = Garage.GetPlaneVisual();

        Prefabs.Click(texts, "WriteButton");
        TouchScreenKeyboard.Last.text = "ACE 1";
        Host.Step();
        Assert.Equal("ACE 1", look.rightWingText.text);
        // While the keyboard is open, the text already shows on the wing but the apply button
        // stays hidden until Done.
        Assert.False(Prefabs.Shown(texts, "ApplyTextButton"));
        TouchScreenKeyboard.Last.status = TouchScreenKeyboard.Status.Done;
        Host.Step();
        Assert.True(Prefabs.Shown(texts, "ApplyTextButton") && Prefabs.Shown(texts, "DiscardTextButton"));
        Prefabs.Click(texts, "ApplyTextButton");
        // Applying the text takes 1,000 coins (100,000 to 99,000), and applying the colour takes
        // another 1,000 (to 98,000).
        Assert.Equal("99,000", Prefabs.Text(texts, "coinsValueText"));

        // A picked colour tints the wing at once, before it is paid for.
        Prefabs.Get<uCPf.ColorPicker>(texts, "colorPicker").color = Color.red;
        Assert.Equal(Color.red, look.rightWingText.color);
        Prefabs.Click(texts, "ApplyTextColorButton");
        Assert.Equal("98,000", Prefabs.Text(texts, "coinsValueText"));

        // After the reset, the model is made again before StartGame, and the paid text and colour
        // come back from what was saved.
        Host.Reset(true);
        Model(PlaneName.Bombardier);
        Prefabs.StartGame();
        Assert.Equal("ACE 1", Garage.GetPlaneVisual().rightWingText.text);
        Assert.Equal(Color.red, Garage.GetPlaneVisual().rightWingText.color);
    }

    [Fact]
    public void TextWithTooLittleMoneyOpensTheShopAndDiscardRestoresTheSavedText()
    {
        CustomizeTextInterface texts = OpenTexts(OpenMenu());
        Prefabs.Shop();
        // 999 is one short of the 1,000 that applying a text took in the test above, so Apply
        // opens the shop instead and neither the balance nor the saved text changes.
        Status.TotalDollars = 999;
        Type(texts, "ACE 1");
        Prefabs.Click(texts, "ApplyTextButton");
        DollarsShopPopup shop = Prefabs.Open<DollarsShopPopup>();
        Assert.Equal(999, Status.TotalDollars);
        Assert.Equal("", Status.GetMyPlaneVisualUpgrade(PlaneName.Bombardier).textRightText);

        Prefabs.Click(shop, "CloseButton");
        Host.Steps(1f);
        // Discard puts back the saved text, which is empty here, and brings back the write button.
        Prefabs.Click(texts, "DiscardTextButton");
        Assert.Equal("", Garage.GetPlaneVisual().rightWingText.text);
        Assert.True(Prefabs.Shown(texts, "WriteButton"));
    }

    [Fact]
    public void SavedLookPaintsTheBodyAndWritesTheTextsWhereTheModelHasThem()
    {
        PlaneVisuals model = Model(PlaneName.Bombardier);
        // Two body materials get one saved colour each. The left body and tail texts are removed
        // to show that InstantiatePlane still writes the right-hand texts when a slot is missing
        // from the model.
        model.bodyColor.materials = new[] { new Material(), new Material() };
        model.bodyLeftText = null;
        model.tailLeftText = null;
        Prefabs.StartGame();
        UpgradeVisual look = Status.GetMyPlaneVisualUpgrade(PlaneName.Bombardier);
        // The look is changed in place after StartGame, and InstantiatePlane reads these values
        // when it builds the plane.
        look.bodyColors = new List<CustomColor> { new CustomColor(1, 0, 0, 1), new CustomColor(0, 0, 1, 1) };
        look.bodyText = "B 1";
        look.tailText = "T 1";
        look.tailTextColor = new CustomColor(0, 0, 1, 1);

        PlaneVisuals plane = Garage.InstantiatePlane(PlaneName.Bombardier);
        Assert.Equal(Color.red, plane.bodyColor.materials[0].GetColor("_Color"));
        Assert.Equal(Color.blue, plane.bodyColor.materials[1].GetColor("_Color"));
        // The model's own material keeps its default colour, so the painted materials belong to
        // the new plane only.
        Assert.Equal(default, model.bodyColor.materials[0].GetColor("_Color"));
        Assert.Equal("B 1", plane.bodyRightText.text);
        Assert.Equal("T 1", plane.tailRightText.text);
        Assert.Equal(Color.blue, plane.tailRightText.color);
    }

    [Fact]
    public void SlotArrowsWrapOverTheTwoWingsOfATwoSlotPlane()
    {
        CustomizeInterface menu = OpenMenu();
        // The B2Bomber is made, bought with the Bombardier's look, selected and instantiated
        // before the texts screen opens, so the screen works on it.
        Model(PlaneName.B2Bomber);
        Status.BuyPlane(new MyPlane(PlaneName.B2Bomber, Status.GetMyPlaneVisualUpgrade(PlaneName.Bombardier)));
        Status.SelectedPlane = PlaneName.B2Bomber;
        Garage.InstantiatePlane(PlaneName.B2Bomber);
        CustomizeTextInterface texts = OpenTexts(menu);

        // From the first slot, LeftArrow goes to the left wing and RightArrow comes back, so with
        // two slots the arrows wrap both ways.
        Prefabs.Click(texts, "LeftArrow");
        Assert.Equal("LEFT WING", Prefabs.Text(texts, "slotText"));
        Prefabs.Click(texts, "RightArrow");
        Host.Steps(1f);
        Assert.Equal("RIGHT WING", Prefabs.Text(texts, "slotText"));
        Assert.Equal(new Vector3(8, 1, 0), Garage.rotateAroundPoint.position);
    }

    [Fact]
    public void UnpaidBodyTextIsGoneAfterASlotSwitch()
    {
        CustomizeTextInterface texts = OpenTexts(OpenMenu());
        PlaneVisuals look = Garage.GetPlaneVisual();
        // On the Bombardier, two RightArrow clicks from the right wing reach BODY, and the camera
        // moves to the body text at (0, 2, -3).
        Prefabs.Click(texts, "RightArrow");
        Prefabs.Click(texts, "RightArrow");
        Host.Steps(1f);
        Assert.Equal("BODY", Prefabs.Text(texts, "slotText"));
        Assert.Equal(new Vector3(0, 2, -3), Garage.rotateAroundPoint.position);
        Type(texts, "ACE 1");
        Assert.Equal("ACE 1", look.bodyRightText.text);

        // Leaving the slot drops the unpaid text and charges nothing; the balance is still
        // 100,000.
        Prefabs.Click(texts, "RightArrow");
        Assert.Equal("", look.bodyRightText.text);
        Assert.False(Prefabs.Shown(texts, "ApplyTextButton"));
        Assert.Equal("100,000", Prefabs.Text(texts, "coinsValueText"));

        // A cancelled keyboard writes into no later slot.
        Prefabs.Click(texts, "WriteButton");
        TouchScreenKeyboard.Last.text = "X";
        Host.Step();
        TouchScreenKeyboard.Last.status = TouchScreenKeyboard.Status.Canceled;
        Host.Step();
        Prefabs.Click(texts, "RightArrow");
        Host.Step();
        Assert.Equal("", look.rightWingText.text);
    }
}
