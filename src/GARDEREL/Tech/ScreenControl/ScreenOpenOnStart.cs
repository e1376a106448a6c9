using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl {

    using UnityEngine;

    /// <summary>
    /// Loads in the intial screens on startup
    /// </summary>
    public class ScreenOpenOnStart : MonoBehaviour {

        /// <summary>
        /// Screens to open when the game opens
        /// </summary>
        public List<ScreenBase> openScreens;

        /// <summary>
        /// Looks for the switch control on this same object, not in its parents. The start screens
        /// open instantly, with no transition.
        /// </summary>
        private void Start() {
            ScreenSwitchControl switchControl = this.gameObject.GetComponent<ScreenSwitchControl>();
            switchControl.OpenScreens(openScreens, true);

            ScreenManager.instance.OpenSplash();
        }

    }

}
