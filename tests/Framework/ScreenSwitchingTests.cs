/*
 * Checks how ScreenSwitchControl opens and closes ScreenBase screens on numbered layers. The
 * features covered are one open screen per layer, a navigation stack of opened screens, locks and
 * switch checks that can block or extend a switch, linked screens, forced closes, and animated
 * switches that overlap. Each test builds an inactive canvas, adds screens and helpers, then
 * activates it so the control wakes with everything in place. The animated tests use ScreenA_Fade
 * or a local animator and drive them with Frames, so the frame counts decide how far a fade has
 * got.
 */
using System.Collections.Generic;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
    // F1 screen switching and F2 ScreenA_Fade.
    public class ScreenSwitchingTests : FrameworkTest
    {
        // this catcher votes against every switch that touches one layer.
        class LayerBlocker : ScreenSwitchCatcher
        {
            /// <summary>
            /// This is the layer to refuse. The value -1 matches none of the layers these tests
            /// use, so with it the blocker lets every switch through.
            /// </summary>
            public int Blocked = -1;

            protected override bool OnLayerSwitch(int layer, List<ScreenBase> open, List<ScreenBase> close, List<ScreenBase> stack)
            {
                // Returning false for the blocked layer is the vote against the switch.
                return layer != Blocked;
            }
        }

        // this animator ends its open after two frames and its close after three, as a tween would.
        class Slow : ScreenAnimator
        {
            /// <summary>
            /// These are the frames left until each phase ends. Each Update lowers both counters,
            /// so a completion fires only on the frame its counter reaches zero. After that the
            /// counter keeps falling below zero until the next start sets it again.
            /// </summary>
            int open, close;
            protected override void StartOpen(int direction) => open = 2;
            protected override void StartClose(int direction) => close = 3;

            void Update()
            {
                // The open counter starts at 2, so CompleteOpen comes on the second Update after
                // StartOpen. The close counter starts at 3, so FinishClose comes on the third.
                if (--open == 0) CompleteOpen();
                if (--close == 0) FinishClose();
            }
        }

        [Fact]
        public void OpeningAScreenClosesTheOtherOnItsLayerOnly()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            Activate(control);
            // The screens start hidden when the control wakes.
            Assert.False(a.gameObject.activeSelf);

            Assert.Equal(ScreenSwitchResult.passed, a.Open());
            dialog.Open();
            // B replaces A on layer 0, while the dialog on layer 1 stays open.
            Assert.Equal(ScreenSwitchResult.passed, b.Open());

            Assert.Equal(ScreenState.closed, a.State);
            Assert.False(a.gameObject.activeSelf);
            Assert.Equal(ScreenState.open, b.State);
            Assert.True(b.gameObject.activeSelf && dialog.IsOpen);
            Assert.Same(b, control.GetScreenOnLayer(0));
            // Opening a screen that is already open reports noChange.
            Assert.Equal(ScreenSwitchResult.noChange, b.Open());
            Assert.Equal(ScreenSwitchResult.passed, dialog.Close());
            // Closing the dialog takes it out of the stack, which keeps A and B in the order they
            // were opened.
            Assert.Equal(new[] { a, b }, control.NavigationStack.Stack);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PreviousGoesBackOnTheLayerAndTrimsTheHistory(bool byTargetLayer)
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            ScreenBase c = AddScreen(control, "C", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            Activate(control);
            a.Open();
            b.Open();
            dialog.Open();
            c.Open();

            // Both overloads are checked: going back from the screen C, and going back on layer 0.
            ScreenSwitchResult back = byTargetLayer ? control.OpenPreviousScreen(0) : control.OpenPreviousScreen(c);

            Assert.Equal(ScreenSwitchResult.passed, back);
            // C closes and B, the screen before it on layer 0, opens again. The dialog on layer 1
            // is untouched, and C is dropped from the history.
            Assert.True(b.IsOpen && dialog.IsOpen);
            Assert.False(c.IsOpen || c.gameObject.activeSelf);
            Assert.Equal(new[] { a, b, dialog }, control.NavigationStack.Stack);

            // returning straight to the first screen drops the later ones on its layer
            c.Open();
            a.Open();
            // Reopening A removes B and C, which were opened after it on layer 0, leaving A and
            // the dialog.
            Assert.Equal(new[] { a, dialog }, control.NavigationStack.Stack);
        }

        [Fact]
        public void LockedScreensBlockTheSwitchAndKeepTheHistory()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            Activate(control);
            a.Open();

            b.LockedOpening = true;
            // A lock on the screen to be opened blocks the switch.
            Assert.Equal(ScreenSwitchResult.blocked, b.Open());
            b.LockedOpening = false;
            a.LockedClosing = true;
            // A closing lock on A also blocks opening B, since B takes layer 0 only by closing A.
            Assert.Equal(ScreenSwitchResult.blocked, b.Open());
            Assert.Equal(ScreenSwitchResult.blocked, a.Close());
            // CheckCloseScreen gives the same blocked result for A.
            Assert.Equal(ScreenSwitchResult.blocked, control.CheckCloseScreen(a));

            Assert.True(a.IsOpen);
            Assert.False(b.IsOpen);
            // Nothing changed: A is still open, B is closed, and the history holds only A.
            Assert.Equal(new[] { a }, control.NavigationStack.Stack);
        }

        [Fact]
        public void SwitchChecksCanBlockOrAddScreens()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            // The blocker is added before Activate, as the canvas helper expects for catchers.
            LayerBlocker blocker = Child("Blocker", control).AddComponent<LayerBlocker>();
            // a linker checked after the blocker answers true; the blocker's vote still counts
            AddScreen(control, "Popup", 2).gameObject.AddComponent<ScreenLinker>().LinkToLayer = 2;
            Activate(control);

            blocker.Blocked = 1;
            // Layer 1 is blocked, so the dialog cannot open, while A on layer 0 still can.
            Assert.Equal(ScreenSwitchResult.blocked, dialog.Open());
            Assert.Equal(ScreenSwitchResult.passed, a.Open());

            bool allow = false;
            // A handler on OnScreenSwitchCheck that returns false blocks the switch just as a
            // catcher does. The variable is read on each check, so changing it later changes the
            // vote.
            control.SwitchChecker.OnScreenSwitchCheck += (open, close, stack) => allow;
            Assert.Equal(ScreenSwitchResult.blocked, b.Open());
            Assert.True(a.IsOpen && !b.IsOpen);

            // a check may also add screens: here opening B brings the dialog along
            allow = true;
            blocker.Blocked = -1;
            // This second handler is added beside the first one, which now also returns true.
            control.SwitchChecker.OnScreenSwitchCheck += (open, close, stack) =>
            {
                if (open.Contains(b) && !dialog.IsOpen && !open.Contains(dialog))
                {
                    // Adding to the open list inside a check makes the switch open the dialog
                    // along with B.
                    open.Add(dialog);
                }
                return true;
            };
            Assert.Equal(ScreenSwitchResult.passed, b.Open());
            // B has replaced A, and the dialog has opened with it.
            Assert.True(b.IsOpen && dialog.IsOpen && !a.IsOpen);
        }

        /// <summary>
        /// Each row gives a link type, then whether the popup opens together with the first screen
        /// on layer 0, then whether it stays open when another screen takes layer 0.
        /// </summary>
        [Theory]
        [InlineData(ScreenLinkType.linkedToAny, false, false)]
        [InlineData(ScreenLinkType.linkedToAll, false, true)]
        [InlineData(ScreenLinkType.linkedToAllAutoOpen, true, true)]
        public void LinkedScreenFollowsItsBaseLayer(ScreenLinkType type, bool opensWithBase, bool staysOnBaseSwitch)
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            ScreenBase popup = AddScreen(control, "Popup", 1);
            ScreenLinker linker = popup.gameObject.AddComponent<ScreenLinker>();
            linker.LinkToLayer = 0;
            linker.LinkType = type;
            Activate(control);

            a.Open();
            // Only linkedToAllAutoOpen opens the popup along with A.
            Assert.Equal(opensWithBase, popup.IsOpen);
            popup.Open();
            Assert.True(popup.IsOpen);
            b.Open();
            // Switching from A to B closes a linkedToAny popup but keeps it open for the other two
            // types.
            Assert.Equal(staysOnBaseSwitch, popup.IsOpen);
            b.Close();
            // Once layer 0 has no open screen, the popup closes and is hidden for every type.
            Assert.False(popup.IsOpen || popup.gameObject.activeSelf);
        }

        [Fact]
        public void ForceClosingClosesTheGivenLayersAtOnce()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            ScreenBase toast = AddScreen(control, "Toast", 2);
            a.gameObject.AddComponent<ScreenA_Fade>();
            dialog.gameObject.AddComponent<ScreenA_Fade>();
            Activate(control);
            // With true, the three screens open at once, so the forced closes below start from
            // open screens.
            control.OpenScreens(new List<ScreenBase> { a, dialog, toast }, true);

            // Forcing layer 1 closes only the dialog, and it goes straight to closed even though
            // it has a fade.
            Assert.Equal(ScreenSwitchResult.passed, control.ForceCloseAllScreens(1));
            Assert.True(a.IsOpen && toast.IsOpen);
            Assert.Equal(ScreenState.closed, dialog.State);
            Assert.Equal(ScreenSwitchResult.passed, control.ForceCloseAllScreens(new List<int> { 0, 2 }));

            Assert.False(a.IsOpen || a.gameObject.activeSelf || toast.IsOpen || toast.gameObject.activeSelf);
            // A has a fade too, yet after the forced close its CanvasGroup alpha is already 0.
            Assert.Equal(0f, a.GetComponent<CanvasGroup>().alpha);
            Assert.Empty(control.NavigationStack.Stack);

            // with no layers given, every open screen closes
            control.OpenScreens(new List<ScreenBase> { a, dialog }, true);
            Assert.Equal(ScreenSwitchResult.passed, control.ForceCloseAllScreens());
            Assert.False(a.IsOpen || dialog.IsOpen);
            Assert.Empty(control.NavigationStack.Stack);
        }

        [Fact]
        public void AnimatedSwitchClosesFirstThenOpensAsFramesRun()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 0);
            a.gameObject.AddComponent<ScreenA_Fade>();
            b.gameObject.AddComponent<ScreenA_Fade>();
            Activate(control);
            // With true, A is open on return, with no fade.
            control.OpenScreen(a, true);
            Assert.Equal(ScreenState.open, a.State);

            b.Open();
            Frames(1);
            // After one frame A is fading out while B has not begun, because the closes run before
            // the opens.
            Assert.Equal(ScreenState.closing, a.State);
            Assert.Equal(ScreenState.closed, b.State);
            // Thirty frames of 0.1 seconds are enough for both fades to finish.
            Frames(30);
            Assert.Equal(ScreenState.open, b.State);

            // skipping ends the running fade at once, and the switch goes on
            a.Open();
            Frames(1);
            // B is fading out when the skip ends its close at once, and the switch moves straight
            // on to opening A.
            b.SkipCurrentTransition();
            Assert.False(b.gameObject.activeSelf);
            Assert.Equal(ScreenState.opening, a.State);
            Frames(30);

            Assert.Equal(ScreenState.open, a.State);
            // After the fades, A is fully shown and B stays hidden.
            Assert.Equal(1f, a.GetComponent<CanvasGroup>().alpha);
            Assert.False(b.gameObject.activeSelf);
        }

        [Fact]
        public void NewSwitchTakesOverTheScreensOfARunningOne()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase dialog = AddScreen(control, "Dialog", 1);
            a.gameObject.AddComponent<ScreenA_Fade>();
            dialog.gameObject.AddComponent<ScreenA_Fade>();
            Activate(control);
            control.OpenScreen(a, true);
            // This switch opens the dialog and closes A, and one frame starts A's fade out.
            control.SwitchScreens(new List<ScreenBase> { dialog }, new List<ScreenBase> { a });
            Frames(1);

            // reopening A takes it from the running switch, which goes on to open the dialog
            Assert.Equal(ScreenSwitchResult.passed, a.Open());
            Frames(40);

            Assert.Equal(ScreenState.open, a.State);
            Assert.Equal(1f, a.GetComponent<CanvasGroup>().alpha);
            // Both screens end open and fully faded in: A was taken out of the running switch, and
            // the dialog still opened.
            Assert.Equal(ScreenState.open, dialog.State);
        }

        [Fact]
        public void CloseDuringAnOpenStillHidesTheScreen()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            a.gameObject.AddComponent<Slow>();
            Activate(control);

            // The close is asked for one frame into the two-frame open. The four frames after it
            // cover the three-frame close.
            a.Open();
            Frames(1);
            a.Close();
            Frames(4);

            Assert.Equal(ScreenState.closed, a.State);
            // The close wins: A ends closed and hidden, instead of being left open by the open
            // that was still running.
            Assert.False(a.gameObject.activeSelf);
        }

        [Fact]
        public void NewSwitchTakesOverFromEveryRunningSwitch()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase x = AddScreen(control, "X", 0);
            ScreenBase z = AddScreen(control, "Z", 1);
            ScreenBase w = AddScreen(control, "W", 2);
            foreach (ScreenBase s in new[] { x, z, w }) s.gameObject.AddComponent<ScreenA_Fade>();
            Activate(control);
            // Z on layer 1 opens at once. Then x.Open starts a first switch on layer 0, and a
            // second switch opens W and closes Z.
            control.OpenScreen(z, true);
            x.Open();
            control.SwitchScreens(new List<ScreenBase> { w }, new List<ScreenBase> { z });

            // this ends the first switch, and takes Z from the second, which goes on to open W
            control.SwitchScreens(new List<ScreenBase> { z }, new List<ScreenBase> { x });
            Frames(40);

            Assert.True(z.State == ScreenState.open && w.State == ScreenState.open);
            // X was opened by the first switch and closed by the last, so it ends closed, while Z
            // and W both end open.
            Assert.False(x.IsOpen);
        }

        [Fact]
        public void SwitchLosingItsOpensCompletesOnceItsClosesEnd()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase a = AddScreen(control, "A", 0);
            ScreenBase b = AddScreen(control, "B", 1);
            a.gameObject.AddComponent<ScreenA_Fade>();
            Activate(control);
            control.OpenScreen(a, true);
            int completed = 0;
            // This Transition is made directly. It opens B, closes A, and counts its completions
            // through the callback.
            var switching = new Transition(new List<ScreenBase> { b }, new List<ScreenBase> { a }, 1, t => completed++);
            switching.StartTransition();

            // a new switch takes B while A still fades out
            switching.CheckTransitionConflicts(null, new List<ScreenBase> { b });
            // Taking B out of the switch does not complete it while A is still fading out.
            Assert.Equal(0, completed);
            Frames(30);
            // The switch completes exactly once, after A's close ends, and B is never opened.
            Assert.Equal(1, completed);
            Assert.False(b.IsOpen);
        }

        [Fact]
        public void FadeShowsItsProgressAndFreesTheNextButtonWhenDone()
        {
            ScreenSwitchControl control = Canvas();
            ScreenBase screen = AddScreen(control, "Intro", 0);
            ScreenA_Fade fade = screen.gameObject.AddComponent<ScreenA_Fade>();
            fade.NextButton = Child("Next", screen).AddComponent<Button>();
            // The close counts as complete once the fade reaches an alpha of 0.5.
            fade.CompleteCloseAtAlpha = 0.5f;
            CanvasGroup group = screen.GetComponent<CanvasGroup>();
            Activate(control);

            screen.Open();
            Frames(1);
            // One frame in, the fade is partway and the next button cannot be used yet.
            Assert.InRange(group.alpha, 0.01f, 0.99f);
            Assert.False(fade.NextButton.interactable);
            Frames(20);
            Assert.Equal(1f, group.alpha);
            // At full alpha the next button is freed.
            Assert.True(fade.NextButton.interactable);

            // the close completes at CompleteCloseAtAlpha, while the screen still fades out
            screen.Close();
            Frames(2);
            // Two frames in, the close already counts as done, while the screen is still shown and
            // fading.
            Assert.Equal(ScreenState.closed, screen.State);
            Assert.True(screen.gameObject.activeSelf && group.alpha > 0f);
            Assert.False(fade.NextButton.interactable);
            Frames(20);
            // The fade goes on to alpha 0, and then the screen is hidden.
            Assert.False(screen.gameObject.activeSelf);
            Assert.Equal(0f, group.alpha);

            // opened and closed in one frame, it finishes the close at once
            screen.Open();
            screen.Close();
            Frames(1);
            // A screen opened and closed in the same frame is hidden after one frame, and its next
            // button is interactable again.
            Assert.False(screen.gameObject.activeSelf);
            Assert.True(fade.NextButton.interactable);
        }
    }
}
