/*
 * Animates one part of a screen: it registers with its screen on wake, the OnScreen methods start
 * each phase, and it reports back through AnimatorCompleted and AnimatorFinished. Subclasses
 * override StartOpen and StartClose to run animations and call CompleteOpen or CompleteClose when
 * done; the flags make each report fire at most once per phase.
 */
using UnityEngine;
using DG.Tweening;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenAnimator : ScreenElement
    {
        /// <summary>
        /// isOpening and isClosing mark a phase awaiting its completion report; isFinished blocks a
        /// second AnimatorFinished.
        /// </summary>
        protected bool isOpening = false;
        protected bool isClosing = false;
        protected bool isFinished = false;

        private void Awake(){
            AwakeAnimator();
        }

        protected virtual void AwakeAnimator(){
            Screen.RegisterScreenAnimator(this);
        }

        private void OnDestroy(){
            if(Screen != null){
                Screen.UnregisterScreenAnimator(this);
            }
        }

        #region Navigation Cycle Method Sequence ---

        public void OnScreenOpen(int direction){
            isOpening = true;
            isFinished = false;
            StartOpen(direction);
        }

        /// <summary>
        /// The base StartOpen already completes, so the extra CompleteOpen only acts when a
        /// subclass left the open running; the isOpening guard makes it a no-op otherwise.
        /// </summary>
        public void OnScreenOpenInstant(int direction){
            isOpening = true;
            isFinished = false;
            StartOpen(direction);
            CompleteOpen();
        }

        public void OnScreenClose(int direction){
            // A close drops an open still running, so its late CompleteOpen does not count here.
            isOpening = false;
            isClosing = true;
            isFinished = false;
            StartClose(direction);
        }

        public void OnScreenCloseInstant(int direction){
            isClosing = true;
            isFinished = false;
            StartClose(direction);
            CompleteClose();
            FinishClose();
        }

        /// <summary>
        /// Jumps the running phase to its end according to the screen's state; other states leave
        /// the animator unchanged.
        /// </summary>
        public void OnScreenSkip(){
            ScreenState skipTo = Screen.State;
            switch(skipTo){
                case ScreenState.closing:{
                    CompleteClose();
                    FinishClose();
                }
                break;

                case ScreenState.opening:{
                    CompleteOpen();
                }
                break;
            }
        }

        #endregion

        #region To Override ---

        /// <summary>
        /// Where animations for open start
        /// </summary>
        /// <param name="direction"></param>
        protected virtual void StartOpen(int direction){
            CompleteOpen();
        }

        /// <summary>
        /// Where animtions for close start
        /// </summary>
        /// <param name="direction"></param>
        protected virtual void StartClose(int direction){
            CompleteClose();
        }

        /// <summary>
        /// Where animations for open stop
        /// </summary>
        protected virtual void CompleteOpen(){
			if(isOpening){
				Screen.AnimatorCompleted();
				isOpening = false;
                isFinished = true;
			}
        }

		/// <summary>
		/// Where animations for close stop
		/// </summary>
		protected virtual void CompleteClose(){
			if(isClosing){
				Screen.AnimatorCompleted();
				isClosing = false;
			}
		}

		/// <summary>
		/// Put reset logic here
		/// </summary>
		protected virtual void FinishClose(){
			// Calls CompleteClose first so a close that never reported completion still does
			// before the finish report; isFinished keeps the finish to one report.
			if(!isFinished){
				CompleteClose();
				Screen.AnimatorFinished();
				isFinished = true;
			}
		}

        #endregion
    }
}
