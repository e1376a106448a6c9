/*
 * Checks start-up paths and a few main-screen features through the LobbyTest helpers: which screen
 * follows the splash for a saved user, what a member sees at start, the user info dialog, the
 * hidden debug taps, debug join and push handling. Each test starts the app, as a plain user, as a
 * member through StartAsMember or as a host through CreateLobby, then drives it with Run commands
 * and reads screens, GameManager fields, PlayerPrefs and OneSignal state.
 */
using System.Collections.Generic;
using System.Reflection;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    public class StartupTests : LobbyTest
    {
        // A2: the splash stays in the history below the screen that follows it.
        [Theory]
        [InlineData("", "group1", true, "Tutorial1")]
        [InlineData("", "group1", false, "UserNameScreen")]
        [InlineData("u-anna", "", false, "SetGroupScreen")]
        [InlineData("u-anna", "group1", false, "MainScreen")]
        public void SplashThenTheScreenForTheSavedUser(string userId, string groupId, bool firstUse, string screen)
        {
            StartApp(userId, "Anna", groupId, firstUse);
            // The navigation stack of the root ScreenSwitchControl holds the screen history.
            List<ScreenBase> history = HostScenes.Root.GetComponent<ScreenSwitchControl>().NavigationStack.Stack;
            Assert.True(IsOpen(screen));
            Assert.False(IsOpen("Splash"));
            // The splash's index must lie between 0 and one below the next screen's index, so it
            // sits beneath that screen in the history.
            Assert.InRange(history.IndexOf(HostScenes.Screens["Splash"]), 0, history.IndexOf(HostScenes.Screens[screen]) - 1);
            // firstUse is false after start-up, even for the case that starts with it set.
            Assert.False(User.firstUse);
        }

        // A2: the start-up game-state check.
        [Fact]
        public void OpenLobbyTakesAMemberToTheParticipateScreen()
        {
            StartAsMember();
            Assert.False(IsOpen("MainScreen"));
            // The member's app has the host's name from the open lobby.
            Assert.Equal("Bram", User.hostname);
        }

        // A17
        [Fact]
        public void UserInfoShowsNameAndGroup()
        {
            StartApp();
            Run("call GameManager.HandleClickOpenUserInfo");
            Assert.True(IsOpen("UserInfoDialog"));
            Assert.Equal("Anna", Game.UserNameText.text);
            Assert.Equal("Team Noord", Game.UserGroupText.text);
        }

        // A18: the tap count clears every two seconds, so the taps start right after it cleared.
        [Fact]
        public void ThreeTapsWithinTwoSecondsToggleTheDebugButtons()
        {
            const string tap = "call GameManager.HandleClickDebug";
            // tapCount is private, so reflection is needed to see when the count has been cleared.
            FieldInfo taps = typeof(GameManager).GetField("tapCount", BindingFlags.NonPublic | BindingFlags.Instance);
            StartApp();
            Run(tap);
            // One tap, then a wait for the clear, so the next three taps start a fresh two-second
            // window.
            WaitUntil(() => (int)taps.GetValue(Game) == 0);
            Run(tap, tap, tap);
            Assert.True(Game.DebugButtons.activeSelf);
            Run(tap, tap, tap);
            Assert.False(Game.DebugButtons.activeSelf);
            WaitUntil(() => (int)taps.GetValue(Game) == 0);
            // The taps fall at about 0, 1 and 2.1 seconds, more than two seconds apart end to end,
            // so the buttons stay hidden.
            Run(tap, "wait 1", tap, "wait 1.1", tap);
            Assert.False(Game.DebugButtons.activeSelf);
        }

        // A18
        [Fact]
        public void DebugJoinJoinsTheOpenLobby()
        {
            Peer bram = StartAsMember();
            Run("call GameManager.HandleClickDebugNotification");
            WaitUntil(() => IsOpen("LobbyScreen"));
            Assert.Equal(new[] { "Anna" }, UserNames(Reply(bram, "JoinLobby")));
        }

        // A20
        [Fact]
        public void PushIdIsSavedAndParticipatePushOpensTheParticipateScreen()
        {
            StartAsMember();
            string id = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
            Assert.False(string.IsNullOrEmpty(id));
            Assert.Equal(id, User.oneSignalId);
            // The PlayerPrefs key is "OneSignaleId" exactly as the app writes it.
            Assert.Equal(id, PlayerPrefs.GetString("OneSignaleId", ""));
            Assert.Equal(new[] { "Anna", "group1", "client" }, new[] { OneSignal.Tags["userName"], OneSignal.Tags["userGroup"], OneSignal.Tags["userType"] });
            // The main screen is opened first, so the push is what opens the participate screen.
            Run("call ScreenManager.OpenMain", "notify Participate");
            Assert.True(IsOpen("ParticipateScreen"));
        }

        // A20: the host stays in its lobby.
        [Fact]
        public void ParticipatePushLeavesTheHostInItsLobby()
        {
            // Creating a lobby from the first location button makes this app the host.
            CreateLobby("call GameManager.HandleClickLocationButton GameManager.LocationButtons[0]");
            Run("notify Participate");
            Assert.True(IsOpen("LobbyScreen"));
            Assert.False(IsOpen("ParticipateScreen"));
        }
    }
}
