// Stand-in for UnityEngine.Material, Renderer and RenderSettings: property bags, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    // material/materials give this renderer its own copies on first use, as Unity does.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [System.NonSerialized] bool instanced;

        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }

        public Material material
        {
            get { Instance(); return shared[0]; }
            set { shared = new[] { value }; instanced = true; }
        }

        void Instance()
        {
            if (shared.Length == 0) shared = new[] { new Material() };
            if (instanced) return;
            // Each copy keeps the source material's name in this stub, whereas Unity names a
            // per-renderer copy after its source with " (Instance)" added.
            for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]);
            instanced = true;
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static float fogEndDistance;
        public static Material skybox;

        static RenderSettings() { Host.Resetting += Clear; Clear(); }

        static void Clear()
        {
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            fogColor = Color.grey;
            fogEndDistance = 300f;
            skybox = null;
        }
    }
}
