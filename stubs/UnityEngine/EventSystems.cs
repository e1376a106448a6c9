// Stand-in for Unity's UnityEngine.EventSystems pointer interfaces and PointerEventData, and for
// UnityEngine.Events' UnityEvent/UnityAction (plain; only the members this project calls).
// Nothing raycasts here: the host or a test calls the handlers itself.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        // this is the mouse button that caused the event
        public InputButton button;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // this is a list of callbacks, called in the order they were added
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            // a copy, so a listener may add listeners
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
