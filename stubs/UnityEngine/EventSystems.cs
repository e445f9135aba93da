// Stand-in for UnityEngine.EventSystems: pointer data, the drag handler interface and UIBehaviour.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }

    public class PointerEventData
    {
        public int pointerId;
        public int clickCount;
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }
}
