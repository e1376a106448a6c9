namespace GARDEREL.Tech.ScreenControl {

    using System;
    using UnityEngine;

    /// <summary>
    /// Base class for defining screens
    /// </summary>
    public class ScreenBase : MonoBehaviour {

        /// <summary>
        /// Action called when screen is requested to open
        /// </summary>
        public System.Action<int> OnScreenOpen = ( a ) => { };

        /// <summary>
        /// Action called when screen is requested to open instantly without animation
        /// </summary>
        public System.Action<int> OnScreenOpenInstant = (a) => { };

        /// <summary>
        /// Action called when screen is requested to close
        /// </summary>
        public System.Action<int> OnScreenClose = (a) => { };

        /// <summary>
        /// Action called when screen is requested to close instantly without animation
        /// </summary>
        public System.Action<int> OnScreenCloseInstant = (a) => { };

        /// <summary>
        /// Action called when the current animation needs to complete immediately
        /// </summary>
        public System.Action OnScreenSkip = () => { };

        /// <summary>
        /// Looked up lazily so the first access works even before Awake has run, for example from
        /// another component's Awake.
        /// </summary>
        public ScreenSwitchControl SwitchControl {
            get {
                if (switchControl == null) {
                    switchControl = this.gameObject.GetComponentInParent<ScreenSwitchControl>();
                }
                return switchControl;
            }
        }
        protected ScreenSwitchControl switchControl;

        /// <summary>
        /// The current state of the screen
        /// </summary>
        public ScreenState State { get; protected set; }

        /// <summary>
        /// The layer on which the screen exists
        /// </summary>
        public int Layer;

        /// <summary>
        /// If true then the screen cannot be closed
        /// </summary>
        public bool LockedClosing;

        /// <summary>
        /// If true then the screen cannot be opened
        /// </summary>
        public bool LockedOpening;

        /// <summary>
        /// Returns true if the screen is open
        /// </summary>
        public bool IsOpen {
            get {
                return State == ScreenState.open || State == ScreenState.opening;
            }
        }

        /// <summary>
        /// The number of animators on this screen
        /// </summary>
        private int animatorsTotal = 0;

        /// <summary>
        /// The number of animators that have completed there animation for this open or close order
        /// </summary>
        private int animatorsCompleted = 0;

        /// <summary>
        /// The number of animators who have finished there animation
        /// </summary>
        private int animatorsFinished = 0;

        /// <summary>
        /// A callback called when the current open/close transition has completed
        /// </summary>
        private System.Action<ScreenBase> onCompleteCallback;

        /// <summary>
        /// Set to true after the initial setup of the screen
        /// </summary>
        private bool setup;

        /// <summary>
        /// Every registered animator must later call AnimatorCompleted and AnimatorFinished once
        /// per transition, or the counts never reach the total and the transition never completes.
        /// </summary>
        public void RegisterScreenAnimator(ScreenAnimator screenAnimator) {

            animatorsTotal++;

            OnScreenOpen += screenAnimator.OnScreenOpen;
            OnScreenOpenInstant += screenAnimator.OnScreenOpenInstant;
            OnScreenClose += screenAnimator.OnScreenClose;
            OnScreenCloseInstant += screenAnimator.OnScreenCloseInstant;
            OnScreenSkip += screenAnimator.OnScreenSkip;
        }

        /// <summary>
        /// Unregistering mid-transition lowers the total, so counts already reached may no longer
        /// match it exactly and completion can be missed.
        /// </summary>
        public void UnregisterScreenAnimator(ScreenAnimator screenAnimator) {

            animatorsTotal--;

            OnScreenOpen -= screenAnimator.OnScreenOpen;
            OnScreenOpenInstant -= screenAnimator.OnScreenOpenInstant;
            OnScreenClose -= screenAnimator.OnScreenClose;
            OnScreenCloseInstant -= screenAnimator.OnScreenCloseInstant;
            OnScreenSkip -= screenAnimator.OnScreenSkip;
        }

        private void Awake() {

            AwakeScreen();
        }

        protected virtual void AwakeScreen() {

            if (this.switchControl == null) {
                this.switchControl = this.gameObject.GetComponentInParent<ScreenSwitchControl>();
            }

            // Screens start hidden, since State defaults to the first enum value unless a subclass
            // sets it before calling this.
            this.gameObject.SetActive(this.IsOpen);
        }

        public ScreenSwitchResult Open() {
            return SwitchControl.OpenScreen(this);
        }

        public ScreenSwitchResult Close() {
            return SwitchControl.CloseScreen(this);
        }

        /// <summary>
        /// A repeat close request while already closing chains its callback so both callers are
        /// notified; any other state replaces a pending open callback.
        /// </summary>
        public void StartClosing(int direction, System.Action<ScreenBase> closeComplete ) {

            if (State == ScreenState.closing) {
                this.onCompleteCallback += closeComplete;
            } else {
                this.onCompleteCallback = closeComplete;
            }

            // The counters reset before the event fires because animators may report completion
            // synchronously inside OnScreenClose.
            State = ScreenState.closing;
            animatorsCompleted = 0;
            animatorsFinished = 0;

            this.OnScreenClose(direction);

            // With no animators nothing will ever report back, so the close completes and the
            // object is deactivated at once.
            if (animatorsTotal == 0) {
                ClosingCompleted(true);
            }
        }

        /// <summary>
        /// Mirrors StartClosing: repeat open requests chain callbacks, while a pending close
        /// callback is discarded.
        /// </summary>
        public void StartOpening(int direction, System.Action<ScreenBase> openComplete) {

            if (State == ScreenState.opening) {
                this.onCompleteCallback += openComplete;
            } else {
                this.onCompleteCallback = openComplete;
            }

            State = ScreenState.opening;
            // Activated before raising the event so animators on this object are running when they
            // receive it.
            this.gameObject.SetActive(true);
            animatorsCompleted = 0;
            animatorsFinished = 0;

            this.OnScreenOpen(direction);

            if (animatorsTotal == 0) {
                OpeningCompleted();
            }
        }

        /// <summary>
        /// No completion callback is invoked here and any pending one is left in place.
        /// </summary>
        public void CloseInstantly(int direction) {

            State = ScreenState.closed;

            animatorsCompleted = 0;
            animatorsFinished = 0;

            this.OnScreenCloseInstant(direction);
            this.gameObject.SetActive(false);
        }

        public void OpenInstantly(int direction) {

            State = ScreenState.open;
            this.gameObject.SetActive(true);
            animatorsCompleted = 0;
            animatorsFinished = 0;

            this.OnScreenOpenInstant(direction);
        }

        /// <summary>
        /// Animators are told to skip first, then completion is forced with deactivation, since
        /// skipped animators may not report finishing.
        /// </summary>
        public void SkipCurrentTransition() {
            OnScreenSkip();

            switch ( State ) {
                case ScreenState.closing:
                    ClosingCompleted(true);
                    break;
                case ScreenState.opening:
                    OpeningCompleted();
                    break;
            }
        }


        /// <summary>
        /// Completion is checked with equality, so one extra report past the total is ignored
        /// rather than completing again.
        /// </summary>
        public void AnimatorCompleted() {

            animatorsCompleted++;

            if (animatorsCompleted == animatorsTotal) {
                switch (State) {
                    case ScreenState.closing:
                        ClosingCompleted();
                        break;
                    case ScreenState.opening:
                        OpeningCompleted();
                        break;
                }
            }
        }

        /// <summary>
        /// Finishing is tracked apart from completing, so the object stays visible until every
        /// close animation has visually ended, even after State is already closed.
        /// </summary>
        public void AnimatorFinished() {

            animatorsFinished++;

            if (animatorsFinished == animatorsTotal) {
                if (State == ScreenState.closing || State == ScreenState.closed) {
                    ClosingFinished();
                }
            }
        }

        /// <summary>
        /// The callback is invoked without a null check, so every path into here must have stored
        /// one first.
        /// </summary>
        private void ClosingCompleted( bool animationDone = false ) {

            State = ScreenState.closed;
            onCompleteCallback(this);
            onCompleteCallback = null;

            if (animationDone) {
                ClosingFinished();
            }
        }

        private void OpeningCompleted() {

            State = ScreenState.open;
            onCompleteCallback(this);
            onCompleteCallback = null;
        }

        private void ClosingFinished() {
            this.gameObject.SetActive(false);
        }

    }

}
