/*
 * Turns a button release into navigation for the button's screen: opening a set target, closing
 * its own screen, opening the next sibling screen on the same layer, or going back in one of three
 * ways through the screen's switch control.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenButtonR_Navigation : ScreenButtonResponse
    {
        public NavigationType Navigation = NavigationType.openTarget;
        /// <summary>
        /// Only read when Navigation is openTarget; a missing target logs a warning instead of
        /// opening.
        /// </summary>
        public ScreenBase Target;
        public bool Instant = false;
        public PreviousNavigationType PreviousNavigation = PreviousNavigationType.regular;
        public bool GlobalPrevious = false;
        /// <summary>
        /// Only read for the targetLayer kind of back navigation.
        /// </summary>
        public int BackLayer = 0;

		protected override void ButtonInteract(){
            switch(Navigation){
                case NavigationType.openTarget:{
                    if(Target != null){
                        Target.Open();
                    }
                    else{
                        Debug.LogWarning("Warning! " + gameObject.name + " navigation button response has no target screen!");
                    }
                }break;

                case NavigationType.close:{
                    Screen.Close();
                }
                break;

                // GetNextScreen returns null when no later sibling shares the layer; then nothing
                // opens.
                case NavigationType.next:{
                    ScreenBase next = GetNextScreen();
                    if(next != null){
                        next.Open();
                    }
                }
                break;

                case NavigationType.previous:{
                    switch(PreviousNavigation){
                        case PreviousNavigationType.regular:{
                            // Passes this button's own screen as the reference for going back.
                            Screen.SwitchControl.OpenPreviousScreen(Screen);
                        }
                        break;

                        case PreviousNavigationType.global:{
                            // The null cast picks the ScreenBase overload: the history entry before
                            // the newest, on any layer.
                            Screen.SwitchControl.OpenPreviousScreen((ScreenBase)null);
                        }
                        break;

                        case PreviousNavigationType.targetLayer:{
                            Screen.SwitchControl.OpenPreviousScreen(BackLayer);
                        }
                        break;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Walks the parent's children in hierarchy order and returns the first one after this
        /// screen that has a ScreenBase on the same layer, skipping children without one. Example:
        /// children S0(layer 0), X (no ScreenBase), S1(layer 1), S2(layer 0) with S0 current gives
        /// S2; with S2 current it gives null, as no later child matches.
        /// </summary>
        private ScreenBase GetNextScreen(){
            ScreenBase curScreen = Screen;
            Transform parent = curScreen.transform.parent;
            ScreenBase nextScreen = null;
            bool checkedCurrent = false;

            for(int i = 0; i < parent.childCount; i++){
                if(parent.GetChild(i) == curScreen.transform){
                    checkedCurrent = true;
                }
                else if(checkedCurrent){
                    ScreenBase check = parent.GetChild(i).GetComponent<ScreenBase>();
                    if(check != null){
                        if(check.Layer == curScreen.Layer){
                            nextScreen = check;
                            break;
                        }
                    }
                }
            }

            return nextScreen;
        }
    }
}
