// Stand-in for UnityEngine.Rect and RectOffset.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float width, height;
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
    }
}
