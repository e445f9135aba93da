// Stand-in for the uCPf colour picker asset: ColorPicker (colour, HSV, change event) and HSV.
using UnityEngine;
using UnityEngine.Events;

namespace uCPf
{
    public struct HSV
    {
        public HSV(float h, float s, float v) { }
    }

    public class ColorEvent : UnityEvent<Color> { }

    // Setting a new colour (as a finger on the picker does) tells the listeners.
    public class ColorPicker : MonoBehaviour
    {
        Color current;

        public ColorEvent OnChange { get; set; } = new ColorEvent();
        public HSV hsv { get; set; }

        public Color color
        {
            get { return current; }
            set
            {
                if (value.Equals(current)) return;
                current = value;
                OnChange.Invoke(value);
            }
        }

        // Redraws the picker's graphics: draws nothing here.
        public void UpdateUI() { }
    }
}
