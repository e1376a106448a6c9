using UnityEngine;
using UnityEngine.EventSystems;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Turns the pointer events on this object into the events that the button responses listen to.
    /// </summary>
    public class ScreenButton : ScreenElement, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {

        public event System.Action OnLeftDown = delegate(){};
        public event System.Action OnLeftUp = delegate(){};
        public event System.Action OnRightDown = delegate(){};
        public event System.Action OnRightUp = delegate(){};
        public event System.Action OnHoverOver = delegate(){};
        public event System.Action OnHoverOff = delegate(){};

        public void OnPointerDown(PointerEventData eventData){
            // this passes the down of the left or right button on.
            if(eventData.button == PointerEventData.InputButton.Left){
                OnLeftDown();
            } else if(eventData.button == PointerEventData.InputButton.Right){
                OnRightDown();
            }
        }

        public void OnPointerUp(PointerEventData eventData){
            // this passes the up of the left or right button on.
            if(eventData.button == PointerEventData.InputButton.Left){
                OnLeftUp();
            } else if(eventData.button == PointerEventData.InputButton.Right){
                OnRightUp();
            }
        }

        public void OnPointerEnter(PointerEventData eventData){
            OnHoverOver();
        }

        public void OnPointerExit(PointerEventData eventData){
            OnHoverOff();
        }
    }

}
