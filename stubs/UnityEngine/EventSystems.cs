// Stand-in for UnityEngine.EventSystems: pointer data, the pointer handler interfaces and UIBehaviour.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }

    public class PointerEventData
    {
        public int pointerId;
        public int clickCount;
        public Vector2 position;
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
    }
}
