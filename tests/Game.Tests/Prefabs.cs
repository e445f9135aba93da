// The host's part (what Unity's scenes and prefabs would hold): builds screens and placeholders, clicks, reads.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that scenes and prefabs would hold, and drives them as a player
/// would. Make puts a component on an inactive root, lets the caller arrange some fields, has Fill
/// put a blank child, sprite or array into every empty serialized field, stores the root in
/// Host.Assets under a path, then activates it. Scene builders registered with Host.RegisterScene
/// call these helpers when the game loads a scene, so StartGame and Race store their screens and
/// popups first and then step frames until the game has shown them. Click, Tap and Press find
/// buttons by object name and call MyButton's pointer handlers; Get, Set and Text reach private
/// fields by reflection.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Declared instance fields of any visibility; callers walk the base types themselves to reach
    /// inherited ones.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // A prefab holding T, with a blank object for each empty serialized field ("field=Name" renames one), stored at path.
    public static T Make<T>(string path, params string[] names) where T : Component { return Make<T>(path, null, names); }

    // The game's start as Unity runs it: the intro's animation event loads the main scene, whose builder creates
    // the GameManager and the level and opens the garage through AssetsLoader.
    public static GarageInterface StartGame()
    {
        // Both prefabs are stored before the intro runs, so they are already in Host.Assets when
        // the main scene's builder loads the garage; the renames name the popup's blank children
        // ShowVideoButton and WatchText instead of after their fields.
        Screen<GarageInterface>();
        Popup<DailyRewardPopup>("watchVideoButton=ShowVideoButton", "watchText=WatchText");
        Host.RegisterScene("MainScene", () =>
        {
            // A null path keeps GarageProperties out of Host.Assets, so it stays in the scene as a
            // live object; the GameManager must exist before Level, which reads its GameStatus.
            Make<GarageProperties>(null);
            new GameObject("GameManager").AddComponent<GameManager>();
            Level();
            Singleton<GameManager>.Instance.AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation);
        });
        GameObject intro = new GameObject("IntroPopup");
        intro.AddComponent<Animator>();
        IntroPopup introPopup = intro.AddComponent<IntroPopup>();
        // One Step runs the intro's Start; LoadNewScene is then called directly, as the intro's
        // animation event would call it.
        Host.Step();
        introPopup.LoadNewScene();
        // Steps(1f) runs ceil(1 × 30 − 0.0001) = 30 frames of 1/30 s; the 0.0001 margin keeps
        // float error from adding a 31st.
        Host.Steps(1f);
        GarageInterface garage = Current<GarageInterface>();
        // No field of the garage asks for this button, so Fill never made it; it is added by name
        // for later taps.
        Button(garage, "WatchVideoButton");
        return garage;
    }

    // Screens and popups go where AssetsLoader asks for them.
    public static T Screen<T>(params string[] names) where T : Component { return Make<T>("Interfaces/" + typeof(T).Name, names); }

    public static T Popup<T>(params string[] names) where T : Component { return Make<T>("Popups/" + typeof(T).Name, names); }

    public static void Fill(object component, params string[] names)
    {
        Transform root = ((Component)component).transform;
        // Walks from the component's own type up to, but not into, MonoBehaviour, so Unity's base
        // classes are never filled; a type that is not a MonoBehaviour ends the walk at null.
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                // Skipped: [NonSerialized] fields, private fields without [SerializeField], and
                // fields already set; a struct field boxes to a non-null value, so it is always
                // skipped.
                if (field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                {
                    continue;
                }
                string name = field.Name;
                // A rename counts only with its '=' right after the whole field name, so
                // "watchText=WatchText" never matches a field named watch; if several match, the
                // last one wins.
                foreach (string rename in names)
                {
                    if (rename.StartsWith(field.Name + "="))
                    {
                        name = rename.Substring(field.Name.Length + 1);
                    }
                }
                // Blank gives null for any type it cannot build (a ScriptableObject, a plain
                // class, a GameObject array), and such fields stay null for the caller to Set.
                object blank = Blank(field.FieldType, root, name);
                if (blank != null)
                {
                    field.SetValue(component, blank);
                }
            }
        }
    }

    static object Blank(Type type, Transform root, string name)
    {
        // Every object-typed blank is a new child of the prefab's root named after the field, so
        // lookups by name find it later.
        if (type == typeof(GameObject))
        {
            return Child(root, name);
        }
        if (type == typeof(Transform))
        {
            return Child(root, name).transform;
        }
        // Transform was handled above by taking the child's own transform; abstract component
        // types such as Graphic fall through and give null.
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            return Child(root, name).AddComponent(type);
        }
        if (type == typeof(Sprite))
        {
            return new Sprite { name = name };
        }
        // Arrays of sprites or components get four elements, each its own blank: a field "stars"
        // gets children stars0 to stars3.
        if (type.IsArray && (type.GetElementType() == typeof(Sprite) || typeof(Component).IsAssignableFrom(type.GetElementType())))
        {
            Array array = Array.CreateInstance(type.GetElementType(), 4);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(Blank(type.GetElementType(), root, name + i), i);
            }
            return array;
        }
        return null;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        // Passing false keeps the new object's zero local position, so the child sits at its
        // parent's origin wherever the parent is.
        child.transform.SetParent(parent, false);
        return child;
    }

    // A button the code routes by its name.
    public static MyButton Button(Component screen, string name)
    {
        return Child(screen.transform, name).AddComponent<MyButton>();
    }

    /// <summary>
    /// Depth-first, checking the root itself before its children in order; the first object with
    /// the name wins, and a null result makes Click, Shown and Press throw a
    /// NullReferenceException.
    /// </summary>
    public static Transform Find(Transform root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = Find(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // A finger's tap on the named button, through MyButton's pointer handler.
    public static void Click(Component screen, string name)
    {
        // Calls the handler directly with one click, then steps a frame so anything the click
        // leaves for Update, coroutines or Invokes has run before the caller looks.
        Find(screen.transform, name).GetComponent<MyButton>().OnPointerClick(new PointerEventData(null) { clickCount = 1, pointerId = -1 });
        Host.Step();
    }

    // A tap on the named button, made where the prefab would hold it.
    public static void Tap(Component screen, string name)
    {
        // Makes the button only when no object of that name exists anywhere under the screen, so
        // an existing one is reused.
        if (Find(screen.transform, name) == null)
        {
            Button(screen, name);
        }
        Click(screen, name);
    }

    public static bool Shown(Component screen, string name)
    {
        // activeSelf reads the object's own flag, so a button set active under a hidden parent
        // still reads as shown.
        return Find(screen.transform, name).gameObject.activeSelf;
    }

    static FieldInfo Field(object component, string field)
    {
        // Searches each type from the object's own up to object, so private fields declared in a
        // base class are found too; an unknown name throws ArgumentException carrying the name.
        for (Type type = component.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, Fields);
            if (info != null)
            {
                return info;
            }
        }
        throw new ArgumentException(field);
    }

    public static T Get<T>(object component, string field)
    {
        return (T)Field(component, field).GetValue(component);
    }

    public static T Set<T>(object component, string field, T value)
    {
        Field(component, field).SetValue(component, value);
        // Returns the value so calls can be chained, as Race does with Fill(Set(...)).
        return value;
    }

    public static string Text(object component, string field)
    {
        // Throws NullReferenceException when the field holds no Text.
        return Get<Text>(component, field).text;
    }

    // The screen AssetsLoader shows now, and the popup open over it.
    public static T Current<T>() where T : Component
    {
        return Singleton<GameManager>.Instance.AssetsLoader.GetCurrentInterface().GetComponent<T>();
    }

    public static T Open<T>() where T : Component
    {
        // Prefabs in Host.Assets have left the scene and are not found, so this returns an opened
        // copy, not the stored prefab.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // Fills a [Serializable] row field (a struct, or an array with one row per key) with blanks; a row's other field takes its key.
    public static void Rows(Component prefab, string field, Array keys = null)
    {
        // The field is looked up on the prefab's own type only, not its bases; one row is made per
        // key, or a single row when keys is null, and a non-array field receives that single row.
        FieldInfo info = prefab.GetType().GetField(field, Fields);
        Type type = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType;
        Array rows = Array.CreateInstance(type, keys == null ? 1 : keys.Length);
        for (int i = 0; i < rows.Length; i++)
        {
            object row = Activator.CreateInstance(type);
            foreach (FieldInfo part in type.GetFields())
            {
                // Each public part gets a blank named field, index and part name, e.g.
                // "products0button"; a part Blank cannot build takes keys[i], so with keys null
                // such a part throws.
                part.SetValue(row, Blank(part.FieldType, prefab.transform, field + i + part.Name) ?? keys.GetValue(i));
            }
            rows.SetValue(row, i);
        }
        info.SetValue(prefab, info.FieldType.IsArray ? rows : rows.GetValue(0));
    }

    // Like Make, with parts the host arranges itself (templates, struct arrays) before blanks fill the rest.
    public static T Make<T>(string path, Action<T> arrange, params string[] names) where T : Component
    {
        GameObject root = new GameObject(typeof(T).Name);
        // The root stays inactive while it is built and stored, so no Awake runs on a half-filled
        // object.
        root.SetActive(false);
        T component = root.AddComponent<T>();
        // arrange runs before Fill, so any field it sets is non-null and left alone by the blanks.
        arrange?.Invoke(component);
        Fill(component, names);
        if (path != null)
        {
            // Storing through the indexer marks the root as an asset and takes it out of the
            // scene; with a null path it stays in the scene.
            Host.Assets[path] = root;
        }
        // Activated only after Fill and storing, so it never becomes active with empty fields.
        root.SetActive(true);
        return component;
    }

    // The level of the main scene (under the garage) or of the "Game" scene (flying at once): under the world root
    // the ground, the current airport's runway with its start and, past 10 m of ground, another airport's runway; the
    // plane (body box, a steering front wheel and two back wheels, all driven, at its centre of mass), its graphics
    // unless the host already holds the plane's model, the exterior, nose and passenger cameras and the instrument
    // display; the flight screen's control buttons on the LevelManager object.
    public static LevelManager Level()
    {
        GameStatusTracker status = Singleton<GameManager>.Instance.GameStatus;
        // Find gives null without a match and the next line's airportName then throws, so the list
        // must hold the current airport and at least one other; the first other one gets the
        // second runway.
        var airports = Resources.Load<AirportProperties>("AirportsProperties").airportList;
        AirportSettings airport = airports.Find(a => a.airportName == status.GetCurrentAirport());
        Transform world = new GameObject("World").transform;
        // Worked heights: the ground's top is at y 0 and the runway's at 0.05, spanning z −100 to
        // 0; the other runway spans z 10 to 290, leaving 10 m of ground; the start at z −80, y
        // 0.55 is 0.5 above the runway, 20 m from its back end.
        Box(world, "Ground", new Vector3(0, -0.5f, 0), new Vector3(20000, 1, 20000));
        Box(Child(world, "Runway_" + airport.airportName).transform, "Airport", new Vector3(0, -0.45f, -50), new Vector3(30, 1, 100));
        Box(Child(world, "Runway_" + airports.Find(a => a != airport).airportName).transform, "Airport", new Vector3(0, -0.45f, 150), new Vector3(30, 1, 280));
        Child(world, "StartPosition(Clone)_" + airport.airportPrefab + "_" + airport.airportName).transform.position = new Vector3(0, 0.55f, -80);
        PlaneEngine plane = new GameObject("Plane").AddComponent<PlaneEngine>();
        Rigidbody body = plane.gameObject.AddComponent<Rigidbody>();
        body.mass = 100;
        body.angularDrag = 3;
        BoxCollider box = plane.gameObject.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1, 0.4f, 2);
        AxleInfo[] wheels = new AxleInfo[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject wheel = Child(plane.transform, ((Wheels)i).ToString());
            // Wheel 0 (front, steering) sits at z 1, wheels 1 and 2 at x −0.5 and 0.5, z −0.5;
            // their mean is (0, 0, 0), the plane's own origin.
            wheel.transform.localPosition = new Vector3(i == 0 ? 0 : i - 1.5f, 0, i == 0 ? 1 : -0.5f);
            wheels[i] = new AxleInfo { collider = wheel.AddComponent<WheelCollider>(), motor = true, steering = i == 0, wheelPosition = (Wheels)i };
        }
        // Blank builds no ScriptableObject, so both settings objects are created here; the wheels
        // array is set after Fill so it holds exactly the three built above.
        Fill(plane);
        Set(plane, "wheels", wheels);
        Set(plane, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
        Set(plane, "cameraProperties", ScriptableObject.CreateInstance<CameraProperties>());
        string model = "Airplanes/Graphics/" + status.SelectedPlane + "-Graphics";
        if (!Host.Assets.ContainsKey(model))
        {
            GameObject graphics = new GameObject("Graphics");
            graphics.SetActive(false);
            PlaneVisuals visuals = graphics.AddComponent<PlaneVisuals>();
            Fill(visuals);
            Fill(visuals.planeSounds);
            // lights is set by hand since Blank builds no GameObject arrays; HideJetFire and
            // TurnOnLights(false) then run on the inactive graphics before they are stored.
            Set(visuals, "lights", new[] { Child(graphics.transform, "Light") });
            visuals.HideJetFire();
            visuals.TurnOnLights(false);
            Host.Assets[model] = graphics;
            graphics.SetActive(true);
        }
        DisplayManager display = new GameObject("Display").AddComponent<DisplayManager>();
        Fill(display);
        // Speed and altitude scales have one side per row, pitch two.
        Set(display, "gradationSpeed", Scale(display.transform, "Speed", 1));
        Set(display, "gradationAltitude", Scale(display.transform, "Altitude", 1));
        Set(display, "gradationPitch", Scale(display.transform, "Pitch", 2));
        LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.planeEngine = plane;
        // The exterior camera gets no parent object, while the nose and passenger cameras take the
        // plane's transform as parentObject.
        Set(level, "planeCameras", new[] { Camera<ExteriorCamera>(null), Camera<CameraNose>(plane.transform), Camera<CameraPassenger>(plane.transform) });
        Set(level, "audioListener", Child(level.transform, "AudioListener").transform);
        Set(level, "displayManager", display);
        Set(level, "world", world);
        // The flight controls are MyButton children of the LevelManager object, named e.g.
        // EngineButton, since buttons are routed by name.
        foreach (string name in new[] { "Engine", "Lights", "LandingGear", "SeatBelt", "Camera", "Brake", "Up", "Down", "Left", "Right" })
        {
            Button(level, name + "Button");
        }
        return level;
    }

    // The throttle lever (AccelerationScript) dragged to a share of its travel.
    public static void Throttle(float share)
    {
        AccelerationScript lever = Singleton<AccelerationScript>.Instance;
        // The drag's vertical delta is the wanted change times 200: from 0.25 to 0.75 it is (0.75
        // − 0.25) × 200 = 100.
        lever.OnDrag(new PointerEventData(null) { delta = new Vector2(0, (share - lever.Throttle) * 200) });
    }

    // A finger holding the named button down for a while.
    public static void Press(Component screen, string name, float seconds)
    {
        MyButton button = Find(screen.transform, name).GetComponent<MyButton>();
        // Press and release wrap Host.Steps: holding 0.5 s keeps the button down for ceil(15 −
        // 0.0001) = 15 frames.
        button.OnPointerDown(new PointerEventData(null));
        Host.Steps(seconds);
        button.OnPointerUp(new PointerEventData(null));
    }

    // The dollars shop as its prefab would be, with no product rows.
    public static DollarsShopPopup Shop()
    {
        DollarsShopPopup shop = Popup<DollarsShopPopup>("rewardButtonDollars=WatchVideoDollarsButton");
        // products is replaced by an empty array after Make, so the shop has no product rows.
        Set(shop, "products", new DollarsShopPopup.ProductVariable[0]);
        // Fill left a child named itemsHolder with this RectTransform; it gets a horizontal layout
        // and one Item child with its own RectTransform.
        RectTransform items = Get<RectTransform>(shop, "itemsHolder");
        items.gameObject.AddComponent<HorizontalLayoutGroup>();
        Child(items, "Item").AddComponent<RectTransform>();
        Button(shop, "CloseButton");
        return shop;
    }

    static void Box(Transform parent, string tag, Vector3 position, Vector3 size)
    {
        GameObject box = Child(parent, tag);
        // The child's name and tag are both the given tag, and the position set is a world
        // position.
        box.tag = tag;
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
    }

    // A camera prefab: myCamera under zoomTransform under rotateAroundTransform.
    static PlaneCamera Camera<T>(Transform parent) where T : GenericCameraScript
    {
        T camera = Make<T>("Cameras/" + typeof(T).Name);
        // Fill made zoomTransform, rotateAroundTransform and myCamera separate children of the
        // root; this nests them, each at its new parent's origin.
        camera.zoomTransform.SetParent(camera.rotateAroundTransform, false);
        camera.myCamera.transform.SetParent(camera.zoomTransform, false);
        // The stored prefab itself is returned as the camera object; parent is null for a camera
        // not attached to the plane.
        return new PlaneCamera { camera = camera.gameObject, parentObject = parent };
    }

    // A scale of the display: its holder and row in the holder (the row's label under one or two sides) and readout.
    static DisplayManager.Gradations Scale(Transform display, string name, int sides)
    {
        GameObject holder = Child(Child(display, name).transform, "Holder");
        holder.AddComponent<RectTransform>();
        holder.AddComponent<VerticalLayoutGroup>();
        GameObject row = Child(holder.transform, "Row");
        for (int i = 0; i < sides; i++)
        {
            // One side takes its Text itself; with two, each side gets a Label child holding the
            // Text.
            GameObject side = Child(row.transform, "Side" + i);
            (sides == 1 ? side : Child(side.transform, "Label")).AddComponent<Text>();
        }
        // The readout Text sits beside the scale under the display, in a child named e.g.
        // SpeedText.
        return new DisplayManager.Gradations { holder = holder.transform, prefab = row, indicatorText = Child(display, name + "Text").AddComponent<Text>() };
    }

    // The race as the waiting room's GameOn starts it for Ann, master of room "Race": the MultiplayerGame scene (runway,
    // plane, start, the finish 30 km ahead, the Sync view, two cameras), its screen (display, radar, stars, buttons),
    // the popups it opens and the lobby as a placeholder.
    public static MultiplayerInGameInterface Race(InputOptions input)
    {
        // Spot makes a root-level object half a metre above y, so Spot("Plane", 0, 0) stands at
        // (0, 0.5, 0).
        Transform Spot(string name, float y, float z)
        {
            Transform spot = new GameObject(name).transform;
            spot.position = new Vector3(0, y + 0.5f, z);
            return spot;
        }
        T Dialog<T>(string name, params string[] buttons) where T : GenericPopup
        {
            // The named buttons are added in arrange, so they are in place before Fill runs and
            // the popup is stored.
            return Make<T>("Popups/" + name, p => Array.ForEach(buttons, b => Button(p, b)));
        }
        // Starts from the garage so the GameManager and its loader exist, then connects as Ann and
        // creates room "Race", stepping a frame after each call.
        StartGame();
        Singleton<GameManager>.Instance.SettingsManager.SelectedInput = input;
        PhotonNetwork.playerName = "Ann";
        PhotonNetwork.ConnectUsingSettings("1");
        Host.Step();
        PhotonNetwork.CreateRoom("Race", new RoomOptions(), null);
        Host.Step();
        Make<MultiplayerInGameInterface>("Interfaces/MultiplayerInGameInterface", s =>
        {
            // Blank builds no GameObject arrays, so each input scheme's array gets one child here.
            foreach (string name in new[] { "arrowsButtons", "tiltButtons", "joystickButtons" })
            {
                Set(s, name, new[] { Child(s.transform, name) });
            }
            Fill(Set(s, "radarManager", Child(s.transform, "Radar").AddComponent<MultiplayerRadarManager>()));
            Transform stars = Set(s, "starsHolder", Child(s.transform, "Stars").transform);
            // Five Image children, all named Star, under starsHolder.
            for (int i = 0; i < 5; i++)
            {
                Child(stars, "Star").AddComponent<Image>();
            }
            foreach (string name in new[] { "CameraButton", "MenuButton", "RadarButton", "ChatButton", "LightsButton", "EngineButton" })
            {
                Button(s, name);
            }
            // The display lays each scale's rows (two sides, each with a label) out in itself.
            DisplayManager display = Set(s, "displayManager", Child(s.transform, "Display").AddComponent<DisplayManager>());
            // The display object itself gets a RectTransform and a vertical layout, as holder of
            // every scale.
            display.gameObject.AddComponent<RectTransform>().gameObject.AddComponent<VerticalLayoutGroup>();
            Fill(display);
            GameObject row = Child(display.transform, "Row");
            for (int i = 0; i < 2; i++)
            {
                Child(row.transform, "Side").AddComponent<Text>();
                // GetChild(i) is the Side just added in this pass, since each new child follows
                // its siblings: pass 0 adds child 0, pass 1 child 1.
                Child(row.transform.GetChild(i), "Label").AddComponent<Text>();
            }
            Text readout = display.gameObject.AddComponent<Text>();
            foreach (string name in new[] { "gradationSpeed", "gradationAltitude", "gradationPitch" })
            {
                // All three scales share the display as holder, the one Row and the one readout
                // Text.
                Set(display, name, new DisplayManager.Gradations { holder = display.transform, prefab = row, indicatorText = readout });
            }
        }, "landingGearButton=LandingGearButton");
        // arrange sets planeSounds itself and fills it at once, so Make's Fill leaves that field
        // alone; the PhotonView and TransformSync go on the model's root.
        Make<PlaneVisuals>("Airplanes/Graphics/Bombardier-Graphics", v =>
        {
            Fill(v.planeSounds = Child(v.transform, "Sounds").AddComponent<PlaneSounds>());
            v.gameObject.AddComponent<PhotonView>();
            v.gameObject.AddComponent<TransformSync>();
        });
        MultiplayerLevelComplete done = Dialog<MultiplayerLevelComplete>("MultiplayerLevelCompletePopup", "ContinueButton", "RewardVideoButton");
        // Fill already gave videoRewardButton a blank child of that name; Set points it at the
        // RewardVideoButton added in arrange instead.
        Set(done, "videoRewardButton", Find(done.transform, "RewardVideoButton").GetComponent<MyButton>());
        Dialog<MultiplayerLevelFailed>("MultiplayerLevelFailPopup", "ContinueButton");
        Dialog<CalibrateTiltPopup>("CalibrateTiltPopup", "OkButton");
        Dialog<InGameMenuPopup>("MultiplayerPausePopup", "ResumeButton");
        Dialog<GenericPopup>("MultiplayerMapPopup");
        Make<GenericInterfaceController>("Interfaces/MultiplayerInterface");
        Host.RegisterScene("MultiplayerGame", () =>
        {
            // The runway's collider is 1 m thick with its top at y 0 and spans z ±50000, so it
            // reaches past the finish at z 30000.
            Transform runway = Spot("Runway", -1, 0);
            runway.tag = "Airport";
            runway.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100000);
            // The plane: a body box above one driven wheel at the centre of mass.
            PlaneEngine engine = Spot("Plane", 0, 0).gameObject.AddComponent<PlaneEngine>();
            engine.gameObject.AddComponent<Rigidbody>().mass = 100;
            BoxCollider body = engine.gameObject.AddComponent<BoxCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            body.size = new Vector3(1, 0.4f, 2);
            Fill(engine);
            // A single driven wheel at the plane's origin, with no steering wheel.
            Set(engine, "wheels", new[] { new AxleInfo { collider = Child(engine.transform, "Wheel").AddComponent<WheelCollider>(), motor = true } });
            Set(engine, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
            Set(engine, "cameraProperties", ScriptableObject.CreateInstance<CameraProperties>());
            GameObject root = new GameObject("MultiplayerLevelManager");
            // The level root stays inactive while its fields are set, so it becomes active with
            // plane, finish, start, Sync view and cameras in place.
            root.SetActive(false);
            MultiplayerLevelManager level = root.AddComponent<MultiplayerLevelManager>();
            level.planeEngine = engine;
            level.destination = Spot("Finish", 0, 30000);
            level.destination.gameObject.AddComponent<MultiplayerCompleteMissionPoint>();
            Set(level, "startPositions", new[] { Spot("Start", 0, 0) });
            // Set returns the PhotonView, so the Sync component lands on the same object.
            Set(level, "syncView", Spot("Sync", 0, 0).gameObject.AddComponent<PhotonView>()).gameObject.AddComponent<Sync>();
            Set(level, "planeCameras", new[] { Camera<ExteriorCamera>(null), Camera<CameraNose>(engine.transform) });
            root.SetActive(true);
        });
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.MultiplayerGame.ToString(), "MultiplayerInGameInterface", InterfaceLoadingType.UseLoadingScreen, true);
        // Steps(0.1f) runs ceil(3 − 0.0001) = 3 frames, after which the loader's current interface
        // is read back.
        Host.Steps(0.1f);
        return Current<MultiplayerInGameInterface>();
    }
}
