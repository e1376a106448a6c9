/*
 * Controls opening and closing of the screens under this object. On Awake it builds its navigation
 * stack, switch checker and transition handler, and hooks every catcher on it or its children into
 * the checker. Each request passes through CheckSwitchScreens, which filters the lists and lets
 * the checker extend or veto them against the stack. Only when the result is passed does
 * SwitchScreens update the stack, which yields a direction, and start the transitions. The Check
 * methods stop before UpdateStack and StartTransition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Handles the control of screens
    /// </summary>
    public class ScreenSwitchControl : MonoBehaviour {

        public NavigationStack NavigationStack { get; protected set; }
        public SwitchChecker SwitchChecker { get; protected set; }
        public TransitionHandler Transitions { get; protected set; }

        private void Awake() {
            SetupScreenSwitchControl();
        }

        private bool isSetup;

        /// <summary>
        /// The isSetup guard makes a second call return early, so the helpers and catcher hooks are
        /// built once.
        /// </summary>
        private void SetupScreenSwitchControl() {
            if (isSetup == true) {
                return;
            }

            NavigationStack = new NavigationStack();
            SwitchChecker = new SwitchChecker();
            Transitions = new TransitionHandler();

            // Catchers are hooked only here, so one added after Awake is not registered unless
            // InitScreenSwitchers runs again.
            InitScreenSwitchers();

            isSetup = true;
        }

        protected void InitScreenSwitchers() {

            // Passing true includes inactive children, so catchers on closed screens still take
            // part in layer checks.
            ScreenSwitchCatcher[] catchers = gameObject.GetComponentsInChildren<ScreenSwitchCatcher>(true);
            for (int i = 0; i < catchers.Length; i++) {
                catchers[i].InitScreenSwitcher(this);
            }
        }

        public ScreenSwitchResult CheckOpenScreen(ScreenBase screen) {
            List<ScreenBase> open = new List<ScreenBase>();
            open.Add(screen);

            return CheckSwitchScreens(open, null);
        }

        public ScreenSwitchResult CheckCloseScreen(ScreenBase screen) {

            List<ScreenBase> close = new List<ScreenBase>();
            close.Add(screen);

            return CheckSwitchScreens(null, close);
        }

        public ScreenSwitchResult CheckOpenScreens(List<ScreenBase> open) {
            return CheckSwitchScreens(open, null);
        }

        public ScreenSwitchResult CheckCloseScreens(List<ScreenBase> close) {
            return CheckSwitchScreens(null, close);
        }

        public ScreenSwitchResult CheckSwitchScreens(List<ScreenBase> open, List<ScreenBase> close) {

            // The caller's lists are edited in place. Opening an already open screen empties the
            // open list and, with nothing to close, returns noChange.
            CleanList(open, false);
            CleanList(close, true);

            if ( (open == null || open.Count == 0) && (close == null || close.Count == 0) ) {
                return ScreenSwitchResult.noChange;
            }

            // Null lists become empty only after the noChange test, so each later check gets lists
            // it can add to.
            if (open == null) {
                open = new List<ScreenBase>();
            }

            if (close == null) {
                close = new List<ScreenBase>();
            }

            // The navigation stack check applies only when at least one screen is opening.
            if (open != null && open.Count > 0) { 
                SwitchChecker.CheckNavigationStackSwitch(open, close, NavigationStack.Stack);
            }
            
            // Checks run in this order and the first returning false blocks the switch; earlier
            // checks may already have changed open and close for the later ones.
            if (!SwitchChecker.CheckAdditionalSwitch(open, close, NavigationStack.Stack)) {
                return ScreenSwitchResult.blocked;
            }

            if (!SwitchChecker.CheckLayerSwitch(open, close, NavigationStack.Stack)) {
                return ScreenSwitchResult.blocked;
            }

            if (!SwitchChecker.CheckAllowedSwitch(open, close)) {
                return ScreenSwitchResult.blocked;
            }

            return ScreenSwitchResult.passed;
        }

        public ScreenSwitchResult OpenScreen(ScreenBase screen, bool instant = false) {

            List<ScreenBase> open = new List<ScreenBase>();
            open.Add(screen);

            return SwitchScreens(open, null, instant);
        }

        public ScreenSwitchResult CloseScreen(ScreenBase screen, bool instant = false) {

            List<ScreenBase> close = new List<ScreenBase>();
            close.Add(screen);

            return SwitchScreens(null, close, instant);
        }

        public ScreenSwitchResult OpenScreens(List<ScreenBase> open, bool instant = false) {
            return SwitchScreens(open, null, instant);
        }

        public ScreenSwitchResult CloseScreens(List<ScreenBase> close, bool instant = false) {
            return SwitchScreens(null, close, instant);
        }

        public ScreenSwitchResult SwitchScreens(List<ScreenBase> open, List<ScreenBase> close, bool instant = false) {

            // Nulls are replaced before checking, so the checks edit these same list objects, and
            // anything they add, such as a screen a ScreenLinker closes, also reaches UpdateStack
            // and StartTransition.
            if (open == null) {
                open = new List<ScreenBase>();
            }

            if (close == null) {
                close = new List<ScreenBase>();
            }

            ScreenSwitchResult result = CheckSwitchScreens(open, close);

            if (result != ScreenSwitchResult.passed) {
                return result;
            }

            // The stack is updated before transitions start, and its return value is the direction
            // given to the transition.
            int direction = NavigationStack.UpdateStack(open, close);
            Transitions.StartTransition(open, close, direction, instant);

            return result;
        }

        public ScreenSwitchResult OpenPreviousScreen(int layer) {

            ScreenBase previous = NavigationStack.GetLastOfLayer(layer);
            if (previous == null) {
                return ScreenSwitchResult.noChange;
            }

            return OpenPreviousScreen(previous);
        }

        /// <summary>
        /// With screen null, the close list holds only a null that CleanList removes, so just the
        /// previous screen opens; a null previous is removed the same way, giving noChange.
        /// </summary>
        public ScreenSwitchResult OpenPreviousScreen(ScreenBase screen = null) {

            ScreenBase previous = NavigationStack.GetPrevious(screen);
            List<ScreenBase> open = new List<ScreenBase>();
            open.Add(previous);
            List<ScreenBase> close = new List<ScreenBase>();
            close.Add(screen);
            return SwitchScreens(open, close);
        }

        public ScreenSwitchResult ForceCloseAllScreens() {
            // Passes a copy of the stack, since updating the stack edits it while it is checked.
            return CloseScreens(new List<ScreenBase>(NavigationStack.Stack), true);
        }

        public ScreenSwitchResult ForceCloseAllScreens(List<int> layers) {
            return CloseScreens(NavigationStack.GetAllOfLayers(layers), true);
        }

        public ScreenSwitchResult ForceCloseAllScreens(int layer) {
            return CloseScreens(NavigationStack.GetAllOfLayer(layer), true);
        }

        public ScreenBase GetScreenOnLayer(int layer) {
            return NavigationStack.GetScreenOnLayer(layer);
        }

        private void CleanList(List<ScreenBase> screens, bool mustBeOpen) {

            if (screens == null) {
                return;
            }

            // Keeps closed or closing screens when mustBeOpen is false and open or opening ones
            // when it is true, stepping i back after each removal.
            for (int i = 0; i < screens.Count; i++) {
                if (screens[i] == null || screens[i].IsOpen != mustBeOpen) {
                    screens.RemoveAt(i);
                    i--;
                }
            }
        }
    }

}
