// Not Unity itself: the host's side of the Unity stand-in (steps frames, holds assets and scenes, records calls).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        static string saveFolder;

        public static AssetTable Assets { get; } = new AssetTable();
        public static List<string> LoadedScenes { get; } = new List<string>();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static List<string> Logs { get; } = new List<string>();
        public static List<Action> FrameHooks { get; } = new List<Action>();
        public static bool QuitCalled { get; set; }
        public static event Action Resetting;
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        // PlayerPrefs lives here. Starts as a fresh temp folder.
        public static string SaveFolder
        {
            get { return saveFolder ?? (SaveFolder = Path.Combine(Path.GetTempPath(), "unity-saves-" + Guid.NewGuid().ToString("N"))); }
            set
            {
                saveFolder = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        // One frame: Start, FixedUpdate + physics, FrameHooks, Update, coroutines and Invokes, LateUpdate, destroys.
        public static void Step(float deltaTime = 1f / 30f) { Engine.Step(deltaTime); }

        public static void Steps(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 30f - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        public static void RegisterScene(string name, Action builder) { Scenes[name] = builder; }

        public static void Reset(bool keepSaveFolder = false)
        {
            Engine.ResetAll();
            Assets.Clear();
            Scenes.Clear();
            LoadedScenes.Clear();
            OpenedUrls.Clear();
            Logs.Clear();
            QuitCalled = false;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Resources.cache.Clear();
            Physics.Reset();
            if (!keepSaveFolder) saveFolder = null;
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }

        // Calls the method (any visibility, matching argument count) on every enabled script of every active object.
        public static void SendToAll(string methodName, params object[] args)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && Engine.FindMethod(mb.GetType(), methodName, args.Length) != null)
                    {
                        Engine.Call(mb, methodName, args);
                    }
                }
            }
        }
    }

    // The Resources table. A GameObject put here becomes a prefab: it leaves the scene (no messages, not found) and is
    // only copied by Instantiate. Build it with its root inactive so no Awake runs, store it, then SetActive(true).
    public sealed class AssetTable : Dictionary<string, Object>
    {
        public new Object this[string path]
        {
            get { return base[path]; }
            set { Engine.MarkAsset(value); base[path] = value; }
        }

        public new void Add(string path, Object asset)
        {
            Engine.MarkAsset(asset);
            base.Add(path, asset);
        }
    }
}
