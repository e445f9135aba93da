// Stand-in for UnityEngine.Sprite, Font, GUIStyle, TextMesh and Terrain: hold their values, draw nothing.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class GUIStyle
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Terrain : Behaviour
    {
        public float basemapDistance = 1000f;
    }
}
