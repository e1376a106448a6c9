using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [System.Serializable]
    public class SwitchChecker
    {
        #region Events ---

        public event ScreenSwitchDelegate OnScreenSwitchCheck {
            add{ _onScreenSwitchCheck += value; }
            remove{ _onScreenSwitchCheck -= value; }
        }
        /// <summary>
        /// The default handlers always return true, so invocation needs no null check. With several
        /// subscribers, every handler votes and any false blocks the switch.
        /// </summary>
        private ScreenSwitchDelegate _onScreenSwitchCheck = delegate(List<ScreenBase> o, List<ScreenBase> c, List<ScreenBase> s){
            return true;
        };

        public event ScreenSwitchLayerDelegate OnScreenLayerSwitchCheck {
            add{ _onScreenLayerSwitchCheck += value; }
            remove{ _onScreenLayerSwitchCheck -= value; }
        }
        private ScreenSwitchLayerDelegate _onScreenLayerSwitchCheck = delegate(int l, List<ScreenBase> o, List<ScreenBase> c, List<ScreenBase> s){
            return true;
        };

        #endregion

        #region Pre Switching Checks ---

        /// <summary>
        /// Used to ensure that the screens in a layer are handled correctly.
        /// Any screens in a layer that are open in the stack will be added to the close list.
        /// If the layer is handled in the open list, then the close is ignored.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <param name="stack"></param>
        public void CheckNavigationStackSwitch(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack){
            List<int> openLayers = null;
            // With one opening screen, only open[0]'s layer is compared; open must not be empty or
            // open[0] throws.
            if(open.Count > 1){
                openLayers = new List<int>();
                GetLayers(openLayers, open);
            }

            for(int i = 0; i < stack.Count; i++){
                if(stack[i].State != ScreenState.closed && !open.Contains(stack[i])){
                    int layer = stack[i].Layer;
                    // && binds tighter than ||: either the layer set matches, or the single-screen
                    // layer matches.
                    if(openLayers != null && openLayers.Contains(layer) || openLayers == null && open[0].Layer == layer){
                        if(!close.Contains(stack[i])){
                            close.Add(stack[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the general switch check event until it stops adding screens to open or close.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <param name="stack"></param>
        /// <returns></returns>
        public bool CheckAdditionalSwitch(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack){
            // Handlers work on copies; only new additions are merged back, then the check repeats
            // until a pass adds nothing.
            List<ScreenBase> syncOpen = new List<ScreenBase>(open);
            List<ScreenBase> syncClose = new List<ScreenBase>(close);
            bool completed = false;

            while (!completed) {
                int openStart = syncOpen.Count;
                int closeStart = syncClose.Count;
                bool switching = true;
                foreach(ScreenSwitchDelegate check in _onScreenSwitchCheck.GetInvocationList()){
                    switching &= check(syncOpen, syncClose, stack);
                }
                if(!switching){
                    return false;
                }
                else if(syncOpen.Count != openStart || syncClose.Count != closeStart) {
                    FillSyncLists(open, syncOpen);
                    FillSyncLists(close, syncClose);
                    completed = false;
                }
                else {
                    completed = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Check against layers for switching conditions.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <param name="stack"></param>
        /// <returns></returns>
        public bool CheckLayerSwitch(List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack){
            List<int> layers = new List<int>();

            GetLayers(layers, open);
            GetLayers(layers, close);

            bool switching = true;
            int openCount = open.Count;
            int closeCount = close.Count;
            int startIndex = 0;
            int endIndex = 0;

            // Layers added by handlers are checked in later passes. A failure is remembered but
            // does not stop the remaining checks.
            while(layers.Count > endIndex){
                startIndex = endIndex;
                endIndex = layers.Count;
                for(int i = startIndex; i < layers.Count; i++){
                    foreach(ScreenSwitchLayerDelegate check in _onScreenLayerSwitchCheck.GetInvocationList()){
                        if(!check(layers[i], open, close, stack)){
                            switching = false;
                        }
                    }
                }
                // The counts are not refreshed, so after one change layers are re-gathered every
                // pass; GetLayers skips duplicates, so it ends.
                if((open.Count != openCount) || (close.Count != closeCount)){
                    GetLayers(layers, open);
                    GetLayers(layers, close);
                }
            }

            if(!switching){
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cannot switch if a target screen is locked or if a screen that is closing is locked.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <returns></returns>
        public bool CheckAllowedSwitch(List<ScreenBase> open, List<ScreenBase> close){
            bool allowed = true;

            if(open.Count > 0){
                for(int i = 0; i < open.Count; i++){
                    if(open[i].LockedOpening){
                        allowed = false;
                    }
                }
            }

            if(close.Count > 0){
                for(int i = 0; i < close.Count; i++){
                    if(close[i].LockedClosing){
                        allowed = false;
                    }
                }
            }

            return allowed;
        }

        #endregion

        #region Common ---

        private void GetLayers(List<int> layers, List<ScreenBase> screens){
            for(int i = 0; i < screens.Count; i++){
                if(!layers.Contains(screens[i].Layer)){
                    layers.Add(screens[i].Layer);
                }
            }
        }

        /// <summary>
        /// Items already in fill are also removed from with, so the sync copy holds only new
        /// entries.
        /// </summary>
        private void FillSyncLists(List<ScreenBase> fill, List<ScreenBase> with){
            for(int i = 0; i < with.Count; i++){
                if(!fill.Contains(with[i])){
                    fill.Add(with[i]);
                }
                else{
                    with.RemoveAt(i);
                    i--;
                }
            }
        }

        #endregion
    }
}
