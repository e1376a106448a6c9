using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Catcher script linking the visibility or state of one screen to another.
    /// e.g. link a popup on a layer to a background screen if this popup is open then the background must be open too.
    /// </summary>
    public class ScreenLinker : ScreenSwitchCatcher {

        /// <summary>
        /// The layer to link to
        /// </summary>
        public int LinkToLayer;

        /// <summary>
        /// Whether to have this screen open/close if any or all screens in the linked too layer are open
        /// </summary>
        public ScreenLinkType LinkType;

        /// <summary>
        /// Only reacts to switches on the linked layer, and leaves alone screens the switch already
        /// handles. Always returns true, so a linker never blocks a switch.
        /// </summary>
        protected override bool OnLayerSwitch(int layer, List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack) {

            if (layer != LinkToLayer || open.Contains(Screen) || close.Contains(Screen)) {
                return true;
            }

            switch (LinkType) {

                case ScreenLinkType.linkedToAny:
                    CheckLinkAny(open, close, stack);
                    break;
                default:
                case ScreenLinkType.linkedToAll:
                case ScreenLinkType.linkedToAllAutoOpen:
                    CheckLinkAll(open, close, stack);
                    break;
            }

            return true;
        }

        /// <summary>
        /// With linkedToAny, any switch on the linked layer closes this screen if it is open.
        /// </summary>
        private void CheckLinkAny(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack) {

            if (Screen.IsOpen) {
                close.Add(Screen);
            }
        }

        /// <summary>
        /// The base counts as open if a stack screen on the linked layer stays open after this
        /// switch, or if the switch opens one there.
        /// </summary>
        private void CheckLinkAll(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack) {

            bool isBaseOpen = false;

            for (int i = 0; i < stack.Count; i++) {
                if (stack[i].Layer == LinkToLayer && stack[i].IsOpen && !close.Contains(stack[i])) {

                    isBaseOpen = true;
                    break;
                }
            }

            if (!isBaseOpen) {

                for (int i = 0; i < open.Count; i++) {
                    if (open[i].Layer == LinkToLayer) {
                        isBaseOpen = true;
                        break;
                    }
                }
            }

            // Auto-opening applies only to linkedToAllAutoOpen. Otherwise the screen is only ever
            // closed, never opened, by this link.
            if (LinkType == ScreenLinkType.linkedToAllAutoOpen && isBaseOpen == true && Screen.IsOpen == false) {
                open.Add(Screen);
            } else if (isBaseOpen == false && Screen.IsOpen) {
                close.Add(Screen);
            }
        }
    }

}
