// Stand-in for UnityEngine.EventSystems (Unity's UI event system): the EventSystem singleton, the
// pointer and drag handler interfaces and their event data. The player delivers the events.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;

        /// <summary>Player hook: what IsPointerOverGameObject answers.</summary>
        public static bool PointerOverUI;

        public static EventSystem current { get => cur ? cur : null; set => cur = value; }

        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;

        /// <summary>
        /// Player hook: the clicks the player makes, handled in this Update as Unity's input
        /// module does, after FixedUpdate and before the frame's coroutines.
        /// </summary>
        public static readonly System.Collections.Generic.List<System.Action> Clicks = new System.Collections.Generic.List<System.Action>();

        void Update()
        {
            var clicks = Clicks.ToArray();
            Clicks.Clear();
            foreach (var click in clicks) click();
        }

        void OnEnable() => cur = this;

        void OnDisable()
        {
            if (cur == this) cur = null;
        }
    }

    public enum InputButton { Left = 0, Right = 1, Middle = 2 }

    public class PointerEventData
    {
        public PointerEventData() { }
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
