// Stand-in for UnityEngine.Camera and Light: hold their values, draw nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
