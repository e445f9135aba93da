// The host's part (what Unity's scenes and prefabs would hold): builds screens and placeholders, clicks, reads.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Prefabs
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // A prefab holding T, with a blank object for each empty serialized field ("field=Name" renames one), stored at path.
    public static T Make<T>(string path, params string[] names) where T : Component
    {
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        T component = root.AddComponent<T>();
        Fill(component, names);
        if (path != null)
        {
            Host.Assets[path] = root;
        }
        root.SetActive(true);
        return component;
    }

    // The game's start as Unity runs it: the intro's animation event loads the main scene, whose builder creates
    // the GameManager and opens the garage through AssetsLoader.
    public static GarageInterface StartGame()
    {
        Screen<GarageInterface>();
        Popup<DailyRewardPopup>("watchVideoButton=ShowVideoButton", "watchText=WatchText");
        Host.RegisterScene("MainScene", () =>
        {
            Make<GarageProperties>(null);
            new GameObject("GameManager").AddComponent<GameManager>();
            Singleton<GameManager>.Instance.AssetsLoader.Load(GUIInterfaceNames.GarageInterface.ToString(), LoadingType.Interface, InterfaceLoadingType.UseInterfaceAnimation);
        });
        GameObject intro = new GameObject("IntroPopup");
        intro.AddComponent<Animator>();
        IntroPopup introPopup = intro.AddComponent<IntroPopup>();
        Host.Step();
        introPopup.LoadNewScene();
        Host.Steps(1f);
        GarageInterface garage = Current<GarageInterface>();
        Button(garage, "WatchVideoButton");
        return garage;
    }

    // Screens and popups go where AssetsLoader asks for them.
    public static T Screen<T>(params string[] names) where T : Component { return Make<T>("Interfaces/" + typeof(T).Name, names); }

    public static T Popup<T>(params string[] names) where T : Component { return Make<T>("Popups/" + typeof(T).Name, names); }

    public static void Fill(object component, params string[] names)
    {
        Transform root = ((Component)component).transform;
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                if (field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                {
                    continue;
                }
                string name = field.Name;
                foreach (string rename in names)
                {
                    if (rename.StartsWith(field.Name + "="))
                    {
                        name = rename.Substring(field.Name.Length + 1);
                    }
                }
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
        if (type == typeof(GameObject))
        {
            return Child(root, name);
        }
        if (type == typeof(Transform))
        {
            return Child(root, name).transform;
        }
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            return Child(root, name).AddComponent(type);
        }
        if (type == typeof(Sprite))
        {
            return new Sprite { name = name };
        }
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
        child.transform.SetParent(parent, false);
        return child;
    }

    // A button the code routes by its name.
    public static MyButton Button(Component screen, string name)
    {
        return Child(screen.transform, name).AddComponent<MyButton>();
    }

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
        Find(screen.transform, name).GetComponent<MyButton>().OnPointerClick(new PointerEventData(null) { clickCount = 1, pointerId = -1 });
        Host.Step();
    }

    public static T Get<T>(object component, string field)
    {
        for (Type type = component.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, Fields);
            if (info != null)
            {
                return (T)info.GetValue(component);
            }
        }
        throw new ArgumentException(field);
    }

    public static string Text(object component, string field)
    {
        return Get<Text>(component, field).text;
    }

    // The screen AssetsLoader shows now, and the popup open over it.
    public static T Current<T>() where T : Component
    {
        return Singleton<GameManager>.Instance.AssetsLoader.GetCurrentInterface().GetComponent<T>();
    }

    public static T Open<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // Like Make, with parts the host arranges itself (templates, struct arrays) before blanks fill the rest.
    public static T Make<T>(string path, Action<T> arrange, params string[] names) where T : Component
    {
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        T component = root.AddComponent<T>();
        arrange(component);
        Fill(component, names);
        Host.Assets[path] = root;
        root.SetActive(true);
        return component;
    }

    // The race as the waiting room's GameOn starts it for Ann, master of room "Race": the MultiplayerGame scene (runway,
    // plane, start, the finish 30 km ahead, the Sync view, two cameras), its screen (display, radar, stars, buttons),
    // the popups it opens and the lobby as a placeholder.
    public static MultiplayerInGameInterface Race(InputOptions input)
    {
        T Set<T>(object component, string field, T value)
        {
            component.GetType().GetField(field, Fields).SetValue(component, value);
            return value;
        }
        Transform Spot(string name, float y, float z)
        {
            Transform spot = new GameObject(name).transform;
            spot.position = new Vector3(0, y + 0.5f, z);
            return spot;
        }
        T Dialog<T>(string name, params string[] buttons) where T : GenericPopup
        {
            return Make<T>("Popups/" + name, p => Array.ForEach(buttons, b => Button(p, b)));
        }
        PlaneCamera View<T>(Transform parent) where T : GenericCameraScript
        {
            return new PlaneCamera { camera = Make<T>("Cameras/" + typeof(T).Name).gameObject, parentObject = parent };
        }
        StartGame();
        Singleton<GameManager>.Instance.SettingsManager.SelectedInput = input;
        PhotonNetwork.playerName = "Ann";
        PhotonNetwork.ConnectUsingSettings("1");
        Host.Step();
        PhotonNetwork.CreateRoom("Race", new RoomOptions(), null);
        Host.Step();
        Make<MultiplayerInGameInterface>("Interfaces/MultiplayerInGameInterface", s =>
        {
            foreach (string name in new[] { "arrowsButtons", "tiltButtons", "joystickButtons" })
            {
                Set(s, name, new[] { Child(s.transform, name) });
            }
            Fill(Set(s, "radarManager", Child(s.transform, "Radar").AddComponent<MultiplayerRadarManager>()));
            Transform stars = Set(s, "starsHolder", Child(s.transform, "Stars").transform);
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
            display.gameObject.AddComponent<RectTransform>().gameObject.AddComponent<VerticalLayoutGroup>();
            Fill(display);
            GameObject row = Child(display.transform, "Row");
            for (int i = 0; i < 2; i++)
            {
                Child(row.transform, "Side").AddComponent<Text>();
                Child(row.transform.GetChild(i), "Label").AddComponent<Text>();
            }
            Text readout = display.gameObject.AddComponent<Text>();
            foreach (string name in new[] { "gradationSpeed", "gradationAltitude", "gradationPitch" })
            {
                Set(display, name, new DisplayManager.Gradations { holder = display.transform, prefab = row, indicatorText = readout });
            }
        }, "landingGearButton=LandingGearButton");
        Make<PlaneVisuals>("Airplanes/Graphics/Bombardier-Graphics", v =>
        {
            Fill(v.planeSounds = Child(v.transform, "Sounds").AddComponent<PlaneSounds>());
            v.gameObject.AddComponent<PhotonView>();
            v.gameObject.AddComponent<TransformSync>();
        });
        MultiplayerLevelComplete done = Dialog<MultiplayerLevelComplete>("MultiplayerLevelCompletePopup", "ContinueButton", "RewardVideoButton");
        Set(done, "videoRewardButton", Find(done.transform, "RewardVideoButton").GetComponent<MyButton>());
        Dialog<MultiplayerLevelFailed>("MultiplayerLevelFailPopup", "ContinueButton");
        Dialog<CalibrateTiltPopup>("CalibrateTiltPopup", "OkButton");
        Dialog<InGameMenuPopup>("MultiplayerPausePopup", "ResumeButton");
        Dialog<GenericPopup>("MultiplayerMapPopup");
        Make<GenericInterfaceController>("Interfaces/MultiplayerInterface");
        Host.RegisterScene("MultiplayerGame", () =>
        {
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
            Set(engine, "wheels", new[] { new AxleInfo { collider = Child(engine.transform, "Wheel").AddComponent<WheelCollider>(), motor = true } });
            Set(engine, "planeProperties", ScriptableObject.CreateInstance<PlaneProperties>());
            Set(engine, "cameraProperties", ScriptableObject.CreateInstance<CameraProperties>());
            GameObject root = new GameObject("MultiplayerLevelManager");
            root.SetActive(false);
            MultiplayerLevelManager level = root.AddComponent<MultiplayerLevelManager>();
            level.planeEngine = engine;
            level.destination = Spot("Finish", 0, 30000);
            level.destination.gameObject.AddComponent<MultiplayerCompleteMissionPoint>();
            Set(level, "startPositions", new[] { Spot("Start", 0, 0) });
            Set(level, "syncView", Spot("Sync", 0, 0).gameObject.AddComponent<PhotonView>()).gameObject.AddComponent<Sync>();
            Set(level, "planeCameras", new[] { View<ExteriorCamera>(null), View<CameraNose>(engine.transform) });
            root.SetActive(true);
        });
        Singleton<GameManager>.Instance.AssetsLoader.Load(SceneNames.MultiplayerGame.ToString(), "MultiplayerInGameInterface", InterfaceLoadingType.UseLoadingScreen, true);
        Host.Steps(0.1f);
        return Current<MultiplayerInGameInterface>();
    }
}
