// Stand-in for UnityEngine.EventSystems (Unity engine absent): pointer event data, handler interfaces, EventSystem.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
        public List<GameObject> hovered { get; } = new List<GameObject>();
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        /// <summary>
        /// Creates an EventSystem GameObject when none is set, whereas Unity returns null if no
        /// EventSystem is active.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (Object.IsNull(_current))
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
            set => _current = value;
        }

        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>
        /// Always false, where Unity reports whether the pointer is over an object that receives UI
        /// raycasts.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}
