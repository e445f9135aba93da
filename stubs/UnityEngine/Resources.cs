// Stand-in for Unity's Resources, TextAsset and ScriptableObject: Host.Assets first, then data files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // Files: .xml/.txt/.bytes/.json give a TextAsset; .json gives a ScriptableObject of the asked type, filled
        // by JsonUtility. Loading the same asset again returns the same object, as in Unity.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Host.Assets.TryGetValue(path, out Object asset)) return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            if (cache.TryGetValue((path, systemTypeInstance), out Object cached)) return cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object loaded = null;
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".json"))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(systemTypeInstance);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                loaded = so;
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string found = Array.Find(new[] { ".xml", ".txt", ".bytes", ".json" }, ext => File.Exists(file + ext));
                // A .bytes file is read as text, and there is no bytes property like the one on
                // Unity's TextAsset.
                if (found != null) loaded = new TextAsset(File.ReadAllText(file + found));
            }
            if (loaded == null) return null;
            loaded.name = Path.GetFileName(path);
            cache[(path, systemTypeInstance)] = loaded;
            return loaded;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Neither Awake nor OnEnable runs on the new instance here, while Unity's CreateInstance
        /// calls both.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}
