/* Stands in for Unity's UnityEngine.EventSystems: EventSystem, PointerEventData, the pointer and drag handler interfaces, UIBehaviour. */
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    /// <summary>
    /// Unlike Unity's EventSystem, this one does no input or raycasting; Host sends the pointer and
    /// drag events to the target itself.
    /// </summary>
    public class EventSystem : UIBehaviour { }

    public class PointerEventData
    {
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerEnter, lastPress;
        /// <summary>
        /// The event system argument is ignored here, whereas Unity keeps it on the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
