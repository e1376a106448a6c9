using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// Keeps the running animated transitions so a new switch can take over screens that an older
    /// one still holds.
    /// </summary>
    [System.Serializable]
    public class TransitionHandler
    {
        #region Fields and Properties ---

        private List<Transition> transitions;

        #endregion

        #region Transition Method ---

        /// <summary>
        /// Defines a transition, starting with closing and then transitioning to opening. Screens that
        /// a running transition is still handling in the opposite direction are released from it first.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <param name="direction"></param>
        /// <param name="instant">Happens instantly or not.</param>
        public void StartTransition(List<ScreenBase> open, List<ScreenBase> close, int direction, bool instant){
            if(instant){
                InstantTransition(open, close, direction);
            }
            else{
                if(transitions == null){
                    transitions = new List<Transition>();
                }

                Transition trans = new Transition(open, close, direction, TransitionCompleted);
                // Conflicts are resolved before registering, so the new transition is not pruned
                // against itself.
                CheckConflicts(open, close);
                transitions.Add(trans);
                trans.StartTransition();
            }
        }

        #endregion

        #region Instant Transitioning ---

        /// <summary>
        /// Transitions the screens instantly without calling closing and opening animations.
        /// Still checks for conflicts and follows the screen state progression.
        /// </summary>
        /// <param name="open"></param>
        /// <param name="close"></param>
        /// <param name="direction"></param>
        private void InstantTransition(List<ScreenBase> open, List<ScreenBase> close, int direction){
            CheckConflicts(open, close);

            if(close != null && close.Count > 0){
                for(int i = 0; i < close.Count; i++){
                    // Instant mode closes every screen before opening any, matching the animated
                    // order, but it creates no Transition.
                    close[i].CloseInstantly(direction);
                }
            }

            if(open != null && open.Count > 0){
                for(int i = 0; i < open.Count; i++){
                    open[i].OpenInstantly(direction);
                }
            }
        }

        #endregion

        #region Conflict Common ---

        private void CheckConflicts(List<ScreenBase> open, List<ScreenBase> close){
            if(transitions == null) { return; }

            // The loop iterates a copy because a transition emptied here completes and leaves the
            // list mid-loop.
            List<Transition> checking = new List<Transition>(transitions);
            for(int i = 0; i < checking.Count; i++){
                checking[i].CheckTransitionConflicts(open, close);
            }
        }

        private void TransitionCompleted(Transition transition){
            // Removal happens during a callback, so CheckConflicts iterates a copy of transitions.
            transitions.Remove(transition);
        }

        #endregion
    }
}
