using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// One switch: all closes finish before any open starts, then onComplete fires once everything
    /// has opened.
    /// </summary>
    public class Transition
    {
        private List<ScreenBase> open;
        private List<ScreenBase> close;
        private int direction;
        private System.Action<Transition> onComplete;

        public Transition(List<ScreenBase> open, List<ScreenBase> close, int direction, System.Action<Transition> onComplete){
            // Copied so the completion callbacks and conflict pruning do not change the caller's
            // lists.
            this.open = open == null ? null : new List<ScreenBase>(open);
            this.close = close == null ? null : new List<ScreenBase>(close);
            this.direction = direction;
            this.onComplete = onComplete;
        }

        #region Transitioning ---

        public void StartTransition(){
            StartClosing();
        }

        private void StartClosing(){
            if(close != null && close.Count > 0){
                // The loop iterates a copy because a synchronous close completion removes entries
                // from close mid-loop.
                List<ScreenBase> closing = new List<ScreenBase>(close);
                for(int i = 0; i < closing.Count; i++){
                    closing[i].StartClosing(direction, ScreenCompletedClose);
                }
            }
            else{
                StartOpening();
            }
        }

        private void StartOpening(){
            if(open != null && open.Count > 0){
                List<ScreenBase> opening = new List<ScreenBase>(open);
                for(int i = 0; i < opening.Count; i++){
                    opening[i].StartOpening(direction, ScreenCompletedOpen);
                }
            }
            else{
                DestroyTransition();
            }
        }

        private void DestroyTransition(){
            onComplete.Invoke(this);
        }

        /// <summary>
        /// When the last close reports in, the opening phase begins.
        /// </summary>
        private void ScreenCompletedClose(ScreenBase closed){
            close.Remove(closed);
            CheckAllClosed();
        }

        private void ScreenCompletedOpen(ScreenBase opened){
            open.Remove(opened);
            CheckAllOpened();
        }

        #endregion

        #region Resolve Conflicting Switches ---

        public void CheckTransitionConflicts(List<ScreenBase> newOpen, List<ScreenBase> newClose){
            bool closeCheck = CheckListConflicts(close, newOpen);
            bool openCheck = CheckListConflicts(open, newClose);

            // Pruning may empty a list, so progress is re-checked; otherwise the transition would
            // wait for screens another transition now owns. The opens count only once every close
            // is done; an emptied close list starts the opening, which checks them itself.
            if(closeCheck){
                CheckAllClosed();
            }
            else if(openCheck && (close == null || close.Count == 0)){
                CheckAllOpened();
            }
        }

        /// <summary>
        /// Check the screens opening and closing from last transition against any new transition.
        /// If the new transition is closing or opening one of the same screens (or trying to close
        /// a screen who is opening or vice versa), then this screen won't override. The other screen
        /// will take control.
        /// 
        /// For example:
        /// 
        /// Transition A == opening screen x while screen y is closing.
        /// Transition B (new) == opening screen y while closing screen x.
        /// 
        /// If B overrides A, the system immediately breaks because it still expects screen y to trigger
        /// it's closed status at some point and screen x to trigger it's opened status. Because Transition B
        /// overrode A, those systems will not trigger correctly if at all since screen x will never
        /// report Closed to Transition A and screen y will never report Opened.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="counter"></param>
        /// <returns></returns>
        private bool CheckListConflicts(List<ScreenBase> current, List<ScreenBase> counter){
            if(current == null || current.Count == 0 || counter == null || counter.Count == 0){
                return false;
            }

            bool conflict = false;

            for(int i = 0; i < counter.Count; i++){
                if(current.Contains(counter[i])){
                    current.Remove(counter[i]);
                    conflict = true;
                }
            }

            return conflict;
        }

        private void CheckAllClosed(){
            // A null close list never reaches this path via callbacks: when close is null, opening
            // starts directly instead.
            if(close != null && close.Count == 0){
                StartOpening();
            }
        }

        private void CheckAllOpened(){
            if(open != null && open.Count == 0){
                DestroyTransition();
            }
        }

        #endregion
    }
}
