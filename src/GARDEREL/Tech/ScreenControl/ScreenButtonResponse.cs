using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.GeneralUtility;

namespace GARDEREL.Tech.ScreenControl
{
    [RequireComponent(typeof(ScreenButton))]
    public class ScreenButtonResponse : ScreenElement
    {
        /// <summary>
        /// The button component that is used to control the response.
        /// </summary>
        private ScreenButton button;
        /// <summary>
        /// Found lazily, and may come from a parent or an inactive object, so the response can sit
        /// below the button.
        /// </summary>
        public ScreenButton Button {
            get{
                if(button == null){
                    button = gameObject.GetComponentInParentInactive<ScreenButton>();
                }

                return button;
            }
        }

        private void Awake(){
            ButtonResponseAwake();
        }

        protected virtual void ButtonResponseAwake(){
            // Handlers are added in Awake and never removed, so each response subscribes once per
            // lifetime.
            Button.OnLeftDown += delegate(){
                ButtonLeftDown();
            };

            Button.OnLeftUp += delegate(){
                // Interact runs before ButtonLeftUp, so a subclass's left-up code sees the result
                // of the interaction.
                ButtonInteract();
                ButtonLeftUp();
            };

            Button.OnRightDown += delegate(){
                ButtonRightDown();
            };

            Button.OnRightUp += delegate(){
                ButtonRightUp();
            };

            Button.OnHoverOver += delegate(){
                ButtonHoverOver();
            };

            Button.OnHoverOff += delegate(){
                ButtonHoverOff();
            };
        }

        /// <summary>
        /// The main interact event for the button.
        /// This is the one that will generally be used most often.
        /// </summary>
        protected virtual void ButtonInteract(){}

        /// <summary>
        /// Left down button event.
        /// </summary>
        protected virtual void ButtonLeftDown(){}

        /// <summary>
        /// Left up button event.
        /// </summary>
        protected virtual void ButtonLeftUp(){}

        /// <summary>
        /// Right down button event.
        /// </summary>
        protected virtual void ButtonRightDown(){}

        /// <summary>
        /// Right up button event.
        /// </summary>
        protected virtual void ButtonRightUp(){}

        /// <summary>
        /// Button hover over event.
        /// </summary>
        protected virtual void ButtonHoverOver(){}

        /// <summary>
        /// Button hover off event.
        /// </summary>
        protected virtual void ButtonHoverOff(){}
    }
}
