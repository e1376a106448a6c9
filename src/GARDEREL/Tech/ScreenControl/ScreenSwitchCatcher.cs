namespace GARDEREL.Tech.ScreenControl {
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base class that catches a switch screen event and does something. Used for controlling screen open and close.
    /// </summary>
    public class ScreenSwitchCatcher : ScreenElement {

        protected ScreenSwitchControl switchControl;

        /// <summary>
        /// Called by ScreenSwitchControl during its setup; the catcher's vote then joins every
        /// layer switch check.
        /// </summary>
        public void InitScreenSwitcher(ScreenSwitchControl switchControl) {
            this.switchControl = switchControl;
            switchControl.SwitchChecker.OnScreenLayerSwitchCheck += OnLayerSwitch;
        }

        /// <summary>
        /// Unsubscribes so a destroyed catcher is never called back after it is gone.
        /// </summary>
        private void OnDestroy() {
            if (switchControl != null) {
                switchControl.SwitchChecker.OnScreenLayerSwitchCheck -= OnLayerSwitch;
            }
        }

        /// <summary>
        /// Returning false blocks the switch. Overrides may also add screens to the open and close
        /// lists.
        /// </summary>
        protected virtual bool OnLayerSwitch(int layer, List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack) {
            return true;
        }

    }

}
