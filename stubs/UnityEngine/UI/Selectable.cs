// Stand-in for UnityEngine.UI Selectable, ColorBlock and Button: hold their values; the pointer handlers do nothing (MyButton overrides them).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
