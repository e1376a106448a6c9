/*
 * Lobby tests in which the app is host or member, with a Peer of group1 as the other user.
 * LobbyTest adds payload helpers and two start-up chains: PeerHost, StartAsMember, JoinAsMember
 * for the member's side, and StartAsHost, CreateLobby for the host's side. Reply waits with
 * SpinWait on what the peer got, without running app frames, and WaitUntil runs frames while the
 * app has to act. Tests check button sprites and labels, panel states, texts on the app, and what
 * the server sends back to the peer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// this adds what the lobby's tests share: Bram, a Peer of group1 that hosts or joins a lobby.
    /// </summary>
    public abstract class LobbyTest : AppTest
    {
        protected static GameManager Game => GameManager.instance;

        protected static UserData User => UserManager.instance.user;

        /// <summary>
        /// Unlike the indexer version in GameTests, Add throws on a repeated key.
        /// </summary>
        protected static Dictionary<string, string> Data(params string[] pairs)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                data.Add(pairs[i], pairs[i + 1]);
            }
            return data;
        }

        protected static Dictionary<string, string> Member(string id, string name)
        {
            return Data("userId", id, "userName", name, "groupId", "group1");
        }

        // this waits for a reply of the server to the peer and gives the latest one of that name.
        protected static JsonElement Reply(Peer peer, string name)
        {
            // Got looks at everything received so far, so once a reply of that name came, later
            // calls return at once with the latest one, which may be old; clear Received to wait
            // for a new one.
            Assert.True(SpinWait.SpinUntil(() => peer.Got(name), 10000), "no reply " + name);
            return peer.Received.Last(r => r.Key == name).Value;
        }

        protected static string[] UserNames(JsonElement lobby)
        {
            // Gives the users array of a lobby payload as names, in order.
            return lobby.GetProperty("users").EnumerateArray().Select(u => u.GetProperty("userName").GetString()).ToArray();
        }

        protected static string Label(Button button)
        {
            return button.GetComponentInChildren<Text>().text;
        }

        // this has Bram open group1's lobby at Kantine.
        protected Peer PeerHost()
        {
            // Waiting for the server's CreateLobby reply ensures the lobby exists before the app
            // starts.
            Peer bram = NewPeer();
            bram.Send("CreateLobby", Data("userId", "u-bram", "userName", "Bram", "groupId", "group1", "location", "Kantine", "sendNotification", "True"));
            Reply(bram, "CreateLobby");
            return bram;
        }

        // this starts the app as Anna while Bram's lobby is open: the start-up check opens the participate screen.
        protected Peer StartAsMember()
        {
            Peer bram = PeerHost();
            StartApp("u-anna", "Anna");
            // The host name showing on the participate screen means the lobby details have
            // arrived, not just the screen.
            WaitUntil(() => IsOpen("ParticipateScreen") && Game.Host[1].text == "Bram");
            return bram;
        }

        protected Peer JoinAsMember()
        {
            Peer bram = StartAsMember();
            Run("call GameManager.HandleClickParticipate");
            WaitUntil(() => IsOpen("LobbyScreen"));
            return bram;
        }

        // this starts the app as Anna and takes her to the location screen, filled from the server.
        protected void StartAsHost()
        {
            StartApp();
            Run("call GameManager.HandleClickCreateLobby");
            // The fourth location and reason labels show the lists were filled from the server,
            // not just that the screen opened.
            WaitUntil(() => IsOpen("LocationScreen") && Label(Game.LocationButtons[3]) == "Binnentuin" && Label(Game.ReasonButtons[3]) == "Nieuwe collega");
        }

        protected void CreateLobby(params string[] choose)
        {
            StartAsHost();
            // The choose commands run between opening the location screen and confirming it.
            Run(choose);
            Run("call GameManager.HandleClickLocationDialog");
            WaitUntil(() => IsOpen("LobbyScreen"));
        }
    }

    public class LobbyTests : LobbyTest
    {
        // A5
        [Fact]
        public void HostCreatesLobbyAtAChosenLocation()
        {
            StartAsHost();
            Assert.Equal(new[] { "Kantine", "Dakterras", "Vergaderzaal 2", "Binnentuin" }, Game.LocationButtons.Select(Label));
            Assert.Equal(new[] { "Verjaardag", "Project afgerond", "Even ontspannen", "Nieuwe collega" }, Game.ReasonButtons.Select(Label));
            // Picking button 1 and confirming makes Dakterras the user's location and makes the
            // app the host.
            Run("call GameManager.HandleClickLocationButton GameManager.LocationButtons[1]", "call GameManager.HandleClickLocationDialog");
            WaitUntil(() => IsOpen("LobbyScreen"));
            Assert.False(IsOpen("LocationScreen"));
            Assert.True(Game.HostLobby.activeSelf);
            Assert.False(Game.ClientLobby.activeSelf);
            Assert.Equal("Anna", Game.HostPlayer.GetComponentInChildren<Text>().text);
            Assert.Equal("Dakterras", User.location);
            Assert.True(User.host);
        }

        // A5
        [Fact]
        public void RunningGameShowsTheAlreadyRunningDialog()
        {
            Peer bram = PeerHost();
            // The peer's lobby has already started its game.
            bram.Send("StartGame", Data("groupId", "group1"));
            Reply(bram, "StartGame");
            StartApp("u-anna", "Anna");
            Run("call GameManager.HandleClickCreateLobby");
            // So the app's create tap opens AlreadyRunningDialog and not the location screen.
            WaitUntil(() => IsOpen("AlreadyRunningDialog"));
            Assert.False(IsOpen("LocationScreen"));
        }

        // HandleClickLocationButton: one choice at a time, a second tap drops it; Start follows the choice or the field.
        [Fact]
        public void LocationButtonsKeepOneChoiceAndStartFollowsIt()
        {
            StartAsHost();
            Run("call GameManager.HandleClickLocationButton GameManager.LocationButtons[1]", "call GameManager.HandleClickLocationButton GameManager.LocationButtons[2]");
            // Picking button 1 and then 2 leaves only button 2 selected, by sprite name.
            Assert.Equal(new[] { "UnSelected", "UnSelected", "Selected", "UnSelected" }, Game.LocationButtons.Select(b => b.GetComponent<Image>().sprite.name));
            Assert.True(Game.StartButton.interactable);
            // A second tap on the same button drops the choice and disables Start.
            Run("call GameManager.HandleClickLocationButton GameManager.LocationButtons[2]");
            Assert.Same(Game.UnSelected, Game.LocationButtons[2].GetComponent<Image>().sprite);
            Assert.False(Game.StartButton.interactable);
            // The type command with no text clears the field, and typing still drops the picked
            // button, so Start stays off with neither a button nor text.
            Run("call GameManager.HandleClickLocationButton GameManager.LocationButtons[0]", "type GameManager.LocationField");
            Assert.Same(Game.UnSelected, Game.LocationButtons[0].GetComponent<Image>().sprite);
            Assert.False(Game.StartButton.interactable);
        }

        // this creates Anna's lobby at a typed location (typing drops the picked button) and lets Bram join it.
        Peer LobbyWithMember()
        {
            // Button 1 is picked and then text is typed, so the lobby takes the typed location.
            CreateLobby("call GameManager.HandleClickLocationButton GameManager.LocationButtons[1]", "type GameManager.LocationField Kantine 3");
            Peer bram = NewPeer();
            bram.Send("JoinLobby", Member("u-bram", "Bram"));
            // Two rows: the host's row and the joining member's row.
            WaitUntil(() => Game.PlayersParent.transform.childCount == 2);
            return bram;
        }

        GameObject Row()
        {
            // The member's row is the second child.
            return Game.PlayersParent.transform.GetChild(1).gameObject;
        }

        // A6, the host's side
        [Fact]
        public void HostsLobbyListsAJoiningMember()
        {
            Peer bram = LobbyWithMember();
            Assert.Equal("Wachten op Bram", Row().GetComponentInChildren<Text>().text);
            Assert.Equal("1 / 2 spelers zijn klaar", Game.PlayersReady.text);
            // The peer's JoinLobby reply carries the typed location.
            Assert.Equal("Kantine 3", Reply(bram, "JoinLobby").GetProperty("location").GetString());
        }

        // A6, the member's side
        [Fact]
        public void MemberParticipatesInAnOpenLobby()
        {
            Peer bram = JoinAsMember();
            Assert.True(Game.ClientLobby.activeSelf);
            Assert.False(Game.HostLobby.activeSelf);
            Assert.Equal("Bram", Game.Host[0].text);
            // The member's lobby shows the location in quotes.
            Assert.Equal("'Kantine'", Game.Location.text);
            // The users list sent to the peer host holds only the joining member.
            Assert.Equal(new[] { "Anna" }, UserNames(Reply(bram, "JoinLobby")));
        }

        // A7, the host's side
        [Fact]
        public void ReadyMemberShowsReadyInHostsLobby()
        {
            Peer bram = LobbyWithMember();
            bram.Send("ReadyPlayer", Data("userId", "u-bram", "userName", "Bram", "groupId", "group1", "hostName", "Anna"));
            // Ready turns the member's row into its name with the ready sprite and sets the count
            // to 2 / 2.
            WaitUntil(() => Game.PlayersReady.text == "2 / 2 spelers zijn klaar");
            Assert.Equal("Bram", Row().GetComponentInChildren<Text>().text);
            Assert.Same(Game.ReadySprite, Row().GetComponent<Image>().sprite);
        }

        // A7, the member's side
        [Fact]
        public void MemberPressesReady()
        {
            Peer bram = JoinAsMember();
            Run("call GameManager.HandleClickReadyPlayer");
            // Ready is disabled at once, before any frame runs.
            Assert.False(Game.ReadyButton.interactable);
            Assert.Equal("Anna", Reply(bram, "ReadyPlayer").GetProperty("userName").GetString());
        }

        // A8: the server keeps the reason without telling anyone, so the app's own log line shows what was sent.
        [Fact]
        public void HostSendsAChosenBreakReasonAndNothingWithout()
        {
            List<string> logs = new List<string>();
            // Log lines are kept as type and text, such as "Log need to safe reason: Teamdag".
            Application.LogCallback log = (text, trace, type) => logs.Add(type + " " + text);
            Application.logMessageReceived += log;
            try
            {
                CreateLobby("call GameManager.HandleClickLocationButton GameManager.LocationButtons[0]");
                OpenReasonPanel();
                // Sending with nothing chosen returns to the normal panels and writes no reason
                // line.
                Run("call GameManager.HandleClickSendReason", "wait 0.5");
                AssertNormalPanels();
                Assert.DoesNotContain(logs, l => l.Contains("need to safe reason"));
                OpenReasonPanel();
                // A picked reason button is sent by its label; the later typed text is sent as
                // typed.
                Run("call GameManager.HandleClickReasonButton GameManager.ReasonButtons[2]", "call GameManager.HandleClickSendReason", "wait 0.5");
                AssertNormalPanels();
                Assert.Contains("Log need to safe reason: Even ontspannen", logs);
                OpenReasonPanel();
                Run("type GameManager.ReasonField Teamdag", "call GameManager.HandleClickSendReason", "wait 0.5");
                Assert.Contains("Log need to safe reason: Teamdag", logs);
                // None of the three sends may log an error or exception.
                Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
            }
            finally
            {
                // Unsubscribing in finally keeps later tests from feeding this list.
                Application.logMessageReceived -= log;
            }
        }

        // this is what the lobby's reason button does in the scene.
        static void OpenReasonPanel()
        {
            // Sets the panels as the scene's reason button does, so each send starts from the
            // reason panel.
            Game.Normal.SetActive(false);
            Game.NormalBottom.SetActive(false);
            Game.ReasonOptions.SetActive(true);
            Game.ReasonBottom.SetActive(true);
        }

        static void AssertNormalPanels()
        {
            // After a send the normal panels are back and the reason panels are hidden.
            Assert.True(Game.Normal.activeSelf && Game.NormalBottom.activeSelf);
            Assert.False(Game.ReasonOptions.activeSelf || Game.ReasonBottom.activeSelf);
        }

        // A9: Cas, joining after Anna left, is the lobby's only member.
        [Fact]
        public void MemberLeavesTheLobby()
        {
            JoinAsMember();
            Run("call GameManager.HandleClickLeaveLobby");
            // Leaving the lobby brings the member back to the main screen at once.
            Assert.True(IsOpen("MainScreen"));
            Assert.False(IsOpen("LobbyScreen"));
            Peer cas = NewPeer();
            WaitUntil(() =>
            {
                // Each try clears what the peer got, so Reply waits for a fresh answer; it tries
                // again until the server shows the peer as the only member.
                cas.Received.Clear();
                cas.Send("JoinLobby", Member("u-cas", "Cas"));
                return UserNames(Reply(cas, "JoinLobby")).SequenceEqual(new[] { "Cas" });
            });
        }
    }
}
