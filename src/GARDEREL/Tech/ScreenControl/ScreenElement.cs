using GARDEREL.Utility.GeneralUtility;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Base class for any elements to the screen system
    /// </summary>
    public class ScreenElement : MonoBehaviour {

        /// <summary>
        /// Resolved lazily from the parents, including inactive ones, because elements may sit
        /// under screens that are still hidden.
        /// </summary>
        public ScreenBase Screen {
            get {
                if (screen == null) {
                    screen = gameObject.GetComponentInParentInactive<ScreenBase>();
                }
                return screen;
            }
        }
        private ScreenBase screen;
    }

}
