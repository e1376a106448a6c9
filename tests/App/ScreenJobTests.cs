/*
 * Checks screen-level behaviour of a started app: tutorial swiping, user data surviving a restart,
 * the dialog shown when the server is unreachable, web views, every ScreenManager open and close
 * call, the keyboard mover and small helper components. Steps are driven by Run commands,
 * host.Frame and host.Wait. Results are read from screen state, component fields, the captured
 * output and files in dataFolder. Several tests change engine statics such as Application paths,
 * the keyboard height or Input.touches, and Dispose puts back the ones named there before the base
 * cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Process = System.Diagnostics.Process;

namespace Tests.App
{
    /// <summary>
    /// A3, A4, A19 and A21 to A24: the tutorial, the user data, no server, the info page, the screens, the keyboard and the helpers.
    /// </summary>
    public class ScreenJobTests : AppTest, IDisposable
    {
        // this puts back the engine's statics that a test changes.
        public new void Dispose()
        {
            // IDisposable is listed again on this class, so the interface call reaches this new
            // Dispose rather than only the base one; base.Dispose runs last, after the statics are
            // reset.
            AndroidJavaObject.KeyboardHeight = 0;
            Application.streamingAssetsPath = null;
            Application.dataPath = HostSession.FindSourceFolder();
            base.Dispose();
        }

        [Fact]
        public void SwipesWalkTheTutorialThenOpenTheUsernameScreen()
        {
            // An empty user id with firstUse set starts the tutorial instead of a user screen.
            StartApp(userId: "", firstUse: true);
            Assert.True(IsOpen("Tutorial1"));
            // A swipe from x 800 to 200, right to left, moves to the next page; 200 to 800 moves
            // back.
            Swipe(800, 200);
            Assert.True(IsOpen("Tutorial2"));
            Swipe(200, 800);
            Assert.True(IsOpen("Tutorial1"));
            Swipe(800, 200);
            Swipe(800, 200);
            Assert.True(IsOpen("Tutorial3") && TutorialManager.instance.IsTutorialActive);
            // A further swipe past the last page leaves the tutorial for the username screen.
            Swipe(800, 200);
            Assert.True(IsOpen("UserNameScreen"));
            Assert.False(TutorialManager.instance.IsTutorialActive);
        }

        [Fact]
        public void UserDataIsSavedAndLoadedAfterARestart()
        {
            StartApp();
            UserData user = UserManager.instance.user;
            user.SetUserDataName("Bob");
            // The group and id are passed with surrounding quotes and read back without them after
            // the restart, while the push id is passed and kept unquoted.
            user.SetUserGroup("\"Team Zuid\"", "\"group2\"");
            user.SetUserId("\"u-9\"");
            user.SetOneSignalId("os-9");
            user.SetFirstUse(true);

            // a restart keeps the prefs file only; the user is read when scene 1 is built, before OneSignal starts.
            StubEngine.ClearWorld();
            // A new HostSession on the same dataFolder builds the app again and reads what the
            // first run saved.
            host = new HostSession(server.Url, dataFolder, output) { FrameSleepMs = 2 };
            WaitUntil(() => UserManager.instance != null);
            user = UserManager.instance.user;
            Assert.Equal(new[] { "u-9", "Bob", "group2", "Team Zuid", "os-9" }, new[] { user.userId, user.userName, user.userGroupId, user.userGroupName, user.oneSignalId });
            Assert.True(user.firstUse);
        }

        [Fact]
        public void WithoutAServerTheErrorDialogOpensAndClosingItQuits()
        {
            // Binding to port 0 gets a free port from the system; stopping the listener leaves a
            // port nothing answers on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // the content still comes from the server; scene 1's socket gets the closed port.
            StubEngine.ClearWorld();
            host = new HostSession(server.Url, dataFolder, output) { FrameSleepMs = 2 };
            // Set after the session is built but before scene 1's socket connects, so only the
            // socket gets the dead address.
            HostScenes.ServerUrl = "http://127.0.0.1:" + closedPort;
            WaitUntil(() => ScreenManager.instance != null && IsOpen("ServerErrorDialog"));
            Run("call ScreenManager.CloseCurrentOpenDialog");
            Assert.False(IsOpen("ServerErrorDialog"));
            // Closing this dialog quits the app, which appears as Application.Quit in the captured
            // output.
            Assert.Contains("Application.Quit", output.ToString());

            Run("call GameManager.HandleClickCreateLobby");
            // Creating a lobby while still disconnected opens the error dialog again.
            Assert.True(IsOpen("ServerErrorDialog"), "PollServerOnce without a connection");
        }

        [Fact]
        public void TheInfoPageLoadsFitsItsPanelAndShowsHalfASecondAfterOpening()
        {
            StartApp();
            Run("call ScreenManager.OpenInfo");
            WebViewObject view = HostScenes.Screens["InfoScreen"].GetComponentInChildren<WebViewObject>();
            Assert.Equal("https://www.example.com/info", view.Url);
            // the panel spans x 0..1080 and y 200..1720 of the 1080 x 1920 screen: left, top, right, bottom.
            Assert.Equal(new[] { 0, 200, 0, 200 }, view.Margins);
            // Not shown at 0.3 seconds but shown at 0.6, which brackets the half-second delay.
            Assert.False(view.Visible);
            host.Wait(0.3f);
            Assert.False(view.Visible);
            host.Wait(0.3f);
            Assert.True(view.Visible);
            Run("call ScreenManager.OpenSchedule");
            // Opening another screen hides the web view again.
            Assert.False(view.Visible);
        }

        [Fact]
        public void ALocalPageIsCopiedToPersistentDataAndLoadedAsAFile()
        {
            string[] files = { "page.jpg", "page.js", "page.html" };
            string streaming = Path.Combine(dataFolder, "StreamingAssets");
            Directory.CreateDirectory(streaming);
            foreach (string file in files)
                File.WriteAllText(Path.Combine(streaming, file), file);
            Application.streamingAssetsPath = streaming;
            Application.persistentDataPath = dataFolder;
            StubEngine.ClearWorld();
            // The world is cleared first, so this page is the only web view and FindObjectOfType
            // below finds the one it made.
            SampleWebView page = new GameObject("Info").AddComponent<SampleWebView>();
            page.Url = "page.html";
            page.Panel = new GameObject("Panel").AddComponent<RectTransform>();
            StubEngine.RunFrame(HostSession.FrameStep);
            Assert.All(files, file => Assert.Equal(file, File.ReadAllText(Path.Combine(dataFolder, file))));
            Assert.Equal("file://" + Path.Combine(dataFolder, "page.html"), Object.FindObjectOfType<WebViewObject>().Url);
        }

        [Fact]
        public void EveryOpenAndCloseOfTheScreenManager()
        {
            StartApp();
            // each step: a ScreenManager call, then the screens that must be open (or closed: "!").
            List<string> steps = new List<string>
            {
                "OpenUsername UserNameScreen", "OpenGroup SetGroupScreen", "OpenGroupName SetGroupNameScreen",
                "OpenGroupLocations GroupLocationsScreen", "OpenGroupInfo GroupInfoScreen", "OpenSchedule ScheduleScreen",
                "OpenInfo InfoScreen", "OpenSplash Splash", "OpenAfterSplash MainScreen", "OpenParticipateScreen ParticipateScreen",
                "OpenGame PuzzelScreen", "OpenLocationScreen LocationScreen", "CloseLocationScreen !LocationScreen",
                "OpenLocationScreen LocationScreen", "OpenLobby LobbyScreen !LocationScreen",
                "OpenUserInfoDialog UserInfoDialog", "CloseUserInfoDialog !UserInfoDialog",
                "OpenLeaveConformationDialog LeaveConformationDialog", "CloseLeaveConformationDialog !LeaveConformationDialog",
                "OpenGameStoppedDialog GameStoppedDialog", "CloseGameStoppedDialog !GameStoppedDialog",
                "OpenGameStopConformationDialog GameStopConformation", "CloseGameStopConformation !GameStopConformation",
                "OpenGameLeaveConformation GameLeaveConformation", "CloseGameLeaveConformation !GameLeaveConformation",
                "OpenBussyDialog AlreadyRunningDialog", "OpenSchedule ScheduleScreen",
                "OpenAlreadyRunningDialog AlreadyRunningDialog", "CloseAlreadyRunningDialog !AlreadyRunningDialog MainScreen",
            };
            // Each game dialog is opened, closed and opened again; OpenParty must then close it
            // while opening PartyScreen.
            foreach (string dialog in new[] { "InstructionDialog", "CorrectAnswerDialog", "TimerExpiredDialog", "EndGameDialog", "PuzzlesFinishedDialog" })
                steps.AddRange(new[] { $"Open{dialog} {dialog}", $"Close{dialog} !{dialog}", $"Open{dialog} {dialog}", $"OpenParty PartyScreen !{dialog}" });
            steps.AddRange(new[] { "OpenServerErrorDialog ServerErrorDialog", "CloseServerErrorDialog !ServerErrorDialog" });

            foreach (string step in steps)
            {
                // The first word is the ScreenManager call and the rest are screens; the check
                // passes when a screen is open without "!" or closed with it.
                string[] parts = step.Split(' ');
                Run("call ScreenManager." + parts[0]);
                foreach (string screen in parts.Skip(1))
                    Assert.True(IsOpen(screen.TrimStart('!')) != screen.StartsWith("!"), step);
            }
        }

        [Fact]
        public void TheWebsiteAndClosingTheCurrentDialogPressItsButton()
        {
            StartApp();
            Run("call GameManager.OpenWebsiteURL");
            Assert.Contains("Application.OpenURL https://www.example.com/", output.ToString());

            int pressed = 0;
            // Counting presses on the dialog's BtnInvoker button shows which close calls actually
            // press it.
            HostScenes.Screens["UserInfoDialog"].GetComponent<BtnInvoker>().BtnToInvoke.onClick.AddListener(() => pressed++);
            // Close with no dialog open, open, close, close again: one press in all means only the
            // close with a dialog open pressed the button.
            Run("call ScreenManager.CloseCurrentOpenDialog", "call ScreenManager.OpenUserInfoDialog", "call ScreenManager.CloseCurrentOpenDialog", "call ScreenManager.CloseCurrentOpenDialog");
            Assert.False(IsOpen("UserInfoDialog"));
            Assert.Equal(1, pressed);
        }

        [Fact]
        public void TheKeyboardMovesTheLocationPanelUpAndBack()
        {
            StartApp();
            Run("call ScreenManager.OpenLocationScreen");
            KeyboardUIMover mover = Object.FindObjectOfType<KeyboardUIMover>();
            GameManager.instance.LocationField.ActivateInputField();
            AndroidJavaObject.KeyboardHeight = 800;
            host.Frame();
            Assert.Equal(0, mover.RectToMove.anchoredPosition.y);   // one reading is not enough
            host.Wait(0.5f);
            // 800 of 1920 px: the 1920-high panel moves 800 up, plus a fifth of the keyboard.
            Assert.Equal(960, mover.RectToMove.anchoredPosition.y);
            Assert.True(mover.Background.activeSelf && mover.Fade.activeSelf);

            AndroidJavaObject.KeyboardHeight = 0;
            host.Wait(0.5f);
            Assert.Equal(0, mover.RectToMove.anchoredPosition.y);
            Assert.False(mover.Background.activeSelf || mover.Fade.activeSelf);

            // 300 of 1920 is about 16%.
            AndroidJavaObject.KeyboardHeight = 300;   // under 20%
            host.Wait(0.5f);
            Assert.Equal(0, mover.RectToMove.anchoredPosition.y);
        }

        [Fact]
        public void TheScreenHelpersFollowTheirScreens()
        {
            StartApp();
            GameManager.instance.LocationField.text = "Kantine";
            Run("call ScreenManager.OpenLocationScreen");
            Assert.Equal("", GameManager.instance.LocationField.text);   // ClearOnEnable

            // GroupDisplayScreen: the server prints the GetAllGroups it got.
            Process node = (Process)typeof(Server).GetField("process", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            // The read starts before OpenGroup, so the line the server prints is not missed.
            Task<string> line = node.StandardOutput.ReadLineAsync();
            Run("call ScreenManager.OpenGroup");
            Assert.True(line.Wait(10000) && line.Result.StartsWith("GetAllGroups"));

            // DropDownManager: a fourth child is the open list.
            DropDownManager dropDown = Object.FindObjectOfType<DropDownManager>();
            GameObject list = new GameObject("List");
            list.transform.SetParent(dropDown.transform);
            host.Frame();
            // A quaternion of (1, 0, 0, 0) is a half turn about x, so the arrow is flipped while
            // the list is open.
            Assert.True(dropDown.DropDownArrow.transform.rotation == new Quaternion(1, 0, 0, 0));
            Assert.Same(dropDown.OpenSprite, dropDown.DropDownBox.sprite);
            Object.Destroy(list);
            // Destroy takes effect later in the frame, so the check waits 0.1 seconds.
            host.Wait(0.1f);
            Assert.True(dropDown.DropDownArrow.transform.rotation == Quaternion.identity);
            Assert.Same(dropDown.ClosedSprite, dropDown.DropDownBox.sprite);
        }

        [Fact]
        public void TheAppWideHelpersLogLimitAndCapture()
        {
            // Set to -1 first, so the 30 can only come from the app's start-up.
            Application.targetFrameRate = -1;
            StartApp();
            Assert.Equal(30, Application.targetFrameRate);   // FrameRateLimiter

            // ErrorCatcher writes each log line to its text; an error is passed on once, no loop.
            ErrorCatcher catcher = Object.FindObjectOfType<ErrorCatcher>();
            List<string> logged = new List<string>();
            Application.LogCallback record = (condition, stackTrace, type) => logged.Add(condition);
            Application.logMessageReceived += record;
            Debug.Log("hello");
            Debug.LogError("boom");
            Application.logMessageReceived -= record;
            Assert.EndsWith(" Type: Log condition: hello Type: Error condition: boom", catcher.DebugText.text);
            // ErrorCatcher's own messages start with " Type: "; leaving them out leaves just the
            // two logged lines.
            Assert.Equal(new[] { "hello", "boom" }, logged.Where(l => !l.StartsWith(" Type: ")));
            Assert.Single(logged, l => l.StartsWith(" Type: Error condition: boom\nstacktrace: "));

            // Screenshotter saves beside a (temporary) Assets folder on P.
            PuzzleDataManager.instance.CurrentPuzzle.Name = "Shot";
            // The screenshot goes to a Screenshots folder beside this Assets folder and is named
            // "0 - Shot.png".
            Application.dataPath = Path.Combine(dataFolder, "Assets");
            Input.PressKey(KeyCode.P);
            host.Frame();
            // Restored right after the frame, so later code sees the source folder again.
            Application.dataPath = HostSession.FindSourceFolder();
            Assert.True(File.Exists(Path.Combine(dataFolder, "Screenshots", "0 - Shot.png")));
        }

        // this swipes with one touch: it begins at x = from in one frame and ends at x = to in the next.
        private void Swipe(float from, float to)
        {
            Input.touches = new[] { new Touch { position = new Vector2(from, 500), phase = TouchPhase.Began } };
            host.Frame();
            // The end comes a frame after the begin, so the two touches are read as one gesture.
            Input.touches = new[] { new Touch { position = new Vector2(to, 500), phase = TouchPhase.Ended } };
            host.Frame();
        }
    }
}
