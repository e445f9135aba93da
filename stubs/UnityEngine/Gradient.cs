// Stand-in for UnityEngine.Gradient: colour and alpha keys blended linearly and separately.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// colorKeys and alphaKeys are plain fields in this stub, so changing an element of either
        /// array changes the gradient at once; in Unity they are properties that hand out and take
        /// copies, so such an edit has no effect until the array is assigned back.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Blend(colorKeys, time, k => k.time, (k0, k1, t) => Color.Lerp(k0.color, k1.color, t), Color.white);
            c.a = Blend(alphaKeys, time, k => k.time, (k0, k1, t) => Mathf.Lerp(k0.alpha, k1.alpha, t), 1f);
            return c;
        }

        static R Blend<K, R>(K[] keys, float time, Func<K, float> at, Func<K, K, float, R> lerp, R empty)
        {
            if (keys == null || keys.Length == 0) return empty;
            K[] sorted = (K[])keys.Clone();
            Array.Sort(sorted, (p, q) => at(p).CompareTo(at(q)));
            if (time <= at(sorted[0])) return lerp(sorted[0], sorted[0], 0f);
            for (int i = 1; i < sorted.Length; i++)
            {
                if (time <= at(sorted[i])) return lerp(sorted[i - 1], sorted[i], Mathf.InverseLerp(at(sorted[i - 1]), at(sorted[i]), time));
            }
            return lerp(sorted[sorted.Length - 1], sorted[sorted.Length - 1], 0f);
        }
    }
}
