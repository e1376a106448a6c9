/*
 * Plays games through the app against the test server, with a Peer socket client as the other
 * player. Either the app hosts and the peer joins and readies (StartGameAsHost), or the peer hosts
 * and deals sw_kluis to the app (JoinGameAsMember). Tests drive the app with Run commands and
 * WaitUntil, and read its state through the PuzzleManager and PuzzleDataManager singletons. Next
 * and SkipUntil move on by waiting until the current PuzzleData object changes and its title
 * shows, so later asserts read the new puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// this plays a game through the app (jobs A10-A16), against the server stand-in, with a Peer as the other player.
    /// </summary>
    public class GameTests : AppTest
    {
        /// <summary>
        /// Read again on each use, since StartApp builds a new world and new singletons.
        /// </summary>
        static PuzzleManager Puzzles => PuzzleManager.instance;

        static PuzzleData Current => PuzzleDataManager.instance.CurrentPuzzle;

        /// <summary>
        /// Alternating keys and values: Data("groupId", "group1") gives {groupId: group1}; a
        /// repeated key keeps its last value, and an odd count would read past the end and throw.
        /// </summary>
        static Dictionary<string, string> Data(params string[] pairs)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                data[pairs[i]] = pairs[i + 1];
            return data;
        }

        /// <summary>
        /// Last throws if no event of that name came, so callers wait for it first.
        /// </summary>
        static JsonElement Last(Peer peer, string name)
        {
            return peer.Received.Last(r => r.Key == name).Value;
        }

        /// <summary>
        /// this has the app (Anna) host a game with Bob as the member, until the first puzzle shows.
        /// </summary>
        Peer StartGameAsHost()
        {
            StartApp();
            Run("call GameManager.HandleClickCreateLobby");
            WaitUntil(() => IsOpen("LocationScreen"));
            // The typed location is confirmed, which opens the lobby as host.
            Run("type GameManager.LocationField Kantine", "call GameManager.HandleClickLocationDialog");
            WaitUntil(() => IsOpen("LobbyScreen"));
            Peer bob = NewPeer();
            bob.Send("JoinLobby", Data("userName", "Bob", "userId", "u-m1", "groupId", "group1"));
            // The peer joins and readies; the ready count reaching 2 / 2 shows the app saw both.
            bob.Send("ReadyPlayer", Data("userId", "u-m1", "userName", "Bob", "groupId", "group1", "hostName", "Anna"));
            WaitUntil(() => GameManager.instance.PlayersReady.text == "2 / 2 spelers zijn klaar");
            Run("call GameManager.HandleClickStartGame");
            // Waiting for the peer's SetPuzzleID as well lets tests read it with Last at once.
            WaitUntil(() => IsOpen("PuzzelScreen") && bob.Got("SetPuzzleID"));
            return bob;
        }

        /// <summary>
        /// this has the app (Bob) join the game of a Peer host (Anna), who deals sw_kluis.
        /// </summary>
        Peer JoinGameAsMember()
        {
            Peer anna = NewPeer();
            // The peer opens the lobby before the app starts, so the app's start-up check finds
            // it.
            anna.Send("CreateLobby", Data("userId", "u-host", "sendNotification", "False", "location", "Kantine", "userName", "Anna", "groupId", "group1"));
            // SpinWait, not WaitUntil, since there is no app yet to run frames.
            Assert.True(SpinWait.SpinUntil(() => anna.Got("CreateLobby"), 5000));
            StartApp("u-m1", "Bob");
            WaitUntil(() => IsOpen("ParticipateScreen"));
            Run("call GameManager.HandleClickParticipate");
            WaitUntil(() => IsOpen("LobbyScreen"));
            Run("call GameManager.HandleClickReadyPlayer");
            WaitUntil(() => anna.Got("ReadyPlayer"));
            anna.Send("StartGame", Data("groupId", "group1"));
            // The peer deals the app a fixed puzzle, so the member asserts can use its known
            // texts.
            anna.Send("SetPuzzleID", Data("catId", "Samenwerken", "puzzleId", "sw_kluis", "groupId", "group1"));
            WaitUntil(() => IsOpen("PuzzelScreen"));
            return anna;
        }

        /// <summary>
        /// this runs the command and waits until the app shows the next puzzle.
        /// </summary>
        void Next(string command)
        {
            // The old object is kept so the wait can tell by reference when a new puzzle came.
            PuzzleData before = Current;
            Run(command);
            // The title check makes sure the screen has caught up with the data.
            WaitUntil(() => Current != before && Puzzles.PuzzleTitle.text == Current.PuzzleTitle);
        }

        void SkipUntil(Func<PuzzleData, bool> wanted)
        {
            // No count limit of its own: it ends on a match or when a Next wait times out.
            while (!wanted(Current))
                Next("call PuzzleManager.SkipPuzzle");
        }

        [Fact] // A10
        public void StartingTheGameShowsEveryPlayerAFirstForcePuzzle()
        {
            Peer bob = StartGameAsHost();
            PuzzleData puzzle = Current;
            // The peer's copies of StartGame and SetPuzzleID carry the player count, the category,
            // the same puzzle as the app's, and the piece number.
            Assert.Equal(2, Last(bob, "StartGame").GetProperty("playerAmount").GetInt32());
            JsonElement dealt = Last(bob, "SetPuzzleID");
            Assert.Equal("FirstForce", dealt.GetProperty("catId").GetString());
            Assert.Equal(puzzle.Name, dealt.GetProperty("puzzleId").GetString());
            Assert.Equal(1, dealt.GetProperty("piece").GetInt32());
            Assert.Equal(2, dealt.GetProperty("playerAmount").GetInt32());

            Assert.Equal(puzzle.PuzzleTitle, Puzzles.PuzzleTitle.text);
            Assert.Equal(puzzle.PuzzleTextList[0].Text, Puzzles.PuzzleText.text);
            Assert.Equal("", Puzzles.PuzzlePieceText.text);
            // A first puzzle shows no piece text and neither image; the footer appears only with
            // an answer field, and the Ready button only without one.
            Assert.False(Puzzles.PuzzleImage.gameObject.activeSelf || Puzzles.PuzzleImageSmall.gameObject.activeSelf);
            Assert.Equal(puzzle.HasAnswerField, Puzzles.Footer.activeSelf);
            Assert.Equal(!puzzle.HasAnswerField, Puzzles.Ready.gameObject.activeSelf);
            Assert.Equal(puzzle.HasTimer, Puzzles.Timer.gameObject.activeSelf);
            if (puzzle.HasTimer)
                WaitUntil(() => Regex.IsMatch(Puzzles.Timer.txtTimer.text, "^00:5[0-9]$"));
        }

        [Fact] // A10 (the app as the member), A16 (the member gets the game-stopped dialog)
        public void MemberShowsItsOwnPieceUntilTheHostStopsTheGame()
        {
            Peer anna = JoinGameAsMember();
            // As member the app shows the piece text dealt to it, and neither footer nor Ready
            // button.
            Assert.Equal("Cijfer 2 is 7, cijfer 4 is 1", Puzzles.PuzzlePieceText.text);
            Assert.Equal("Jij kent het midden van de code.", Puzzles.PuzzleText.text);
            Assert.False(Puzzles.Footer.activeSelf || Puzzles.Ready.gameObject.activeSelf);
            WaitUntil(() => Regex.IsMatch(Puzzles.Timer.txtTimer.text, "^01:2[0-9]$"));

            // The peer host stopping the game must open the stopped dialog on the member.
            anna.Send("StopGame", Data("userId", "u-host", "groupId", "group1"));
            WaitUntil(() => IsOpen("GameStoppedDialog"));
        }

        [Fact] // A11
        public void HostAnswersWrongThenRightAndGoesOn()
        {
            StartGameAsHost();
            SkipUntil(p => p.HasAnswerField);
            Run("type PuzzleManager.AnswerField fout", "call PuzzleManager.SendAnswer");
            // A wrong answer plays the glow for over 0.1 seconds and opens no dialog.
            WaitUntil(() => Puzzles.WrongGlow.IsPlaying && Puzzles.WrongGlow.Elapsed > 0.1f);
            Assert.False(IsOpen("CorrectAnswerDialog") || IsOpen("InstructionDialog"));

            // one answer puzzle with an instruction (sw_kluis) and one without, in the order drawn
            bool instructionFirst = Current.Instruction != "";
            AnswerRight();
            SkipUntil(p => p.HasAnswerField && (p.Instruction != "") != instructionFirst);
            AnswerRight();
        }

        void AnswerRight()
        {
            PuzzleData puzzle = Current;
            // The dialog depends on the instruction: an instruction puzzle opens
            // InstructionDialog, and one without opens CorrectAnswerDialog.
            string dialog = puzzle.Instruction == "" ? "CorrectAnswerDialog" : "InstructionDialog";
            // The answer is sent in upper case, so the check must ignore case.
            Run("type PuzzleManager.AnswerField " + puzzle.Answers[0].ToUpper(), "call PuzzleManager.SendAnswer");
            WaitUntil(() => IsOpen(dialog));
            // A right answer stops the game timer.
            Assert.False(GameManager.instance.timer.timerActive);
            if (puzzle.Instruction == "")
                Assert.Equal("'" + puzzle.Answers[0] + "' is het goede antwoord!", Puzzles.AnswerDialogText.text);
            else
                Assert.Equal("De kluis is open!\nPak allemaal een koekje.", Puzzles.InstructionText.text);
            // The close method is named after the dialog, for example "call
            // PuzzleManager.CloseInstructionDialog".
            Run("call PuzzleManager.Close" + dialog);
            Assert.False(IsOpen(dialog));

            // the next puzzle, or the end when this was the last one
            WaitUntil(() => (Current != puzzle && Puzzles.PuzzleTitle.text == Current.PuzzleTitle) || IsOpen("PuzzlesFinishedDialog"));
        }

        [Fact] // A12
        public void HostReadiesOrSkipsAndNeverGetsAPuzzleTwice()
        {
            StartGameAsHost();
            // Every puzzle seen is listed, so the distinct check at the end catches a repeat.
            List<string> shown = new List<string> { Current.Name };
            Next("call PuzzleManager.SkipPuzzle");
            shown.Add(Current.Name);
            bool readiedInstruction = false, readiedPlain = false;
            // Goes on until one plain puzzle and one puzzle with an instruction have both been
            // readied.
            while (!(readiedInstruction && readiedPlain))
            {
                PuzzleData puzzle = Current;
                if (puzzle.Instruction == "")
                {
                    // Readying a plain puzzle goes straight to the next one.
                    Next("call PuzzleManager.ReadyWithPuzzle");
                    readiedPlain = true;
                }
                else
                {
                    // Readying an instruction puzzle first opens the instruction dialog, and the
                    // next puzzle comes on closing it.
                    Run("call PuzzleManager.ReadyWithPuzzle");
                    Assert.True(IsOpen("InstructionDialog"));
                    Assert.Equal(puzzle.Instruction, Puzzles.InstructionText.text);
                    // The instruction must hold a real line break, not the two characters
                    // backslash and n.
                    Assert.Contains("\n", Puzzles.InstructionText.text);
                    Assert.DoesNotContain("\\n", Puzzles.InstructionText.text);
                    Next("call PuzzleManager.CloseInstructionDialog");
                    Assert.False(IsOpen("InstructionDialog"));
                    readiedInstruction = true;
                }
                shown.Add(Current.Name);
            }
            Assert.Equal(shown.Count, shown.Distinct().Count());
        }

        [Fact] // A13
        public void PuzzleTimerCountsDownThenTheHostGetsTheExpiredDialog()
        {
            StartGameAsHost();
            SkipUntil(p => p.HasTimer);
            PuzzleData puzzle = Current;
            // Waits until two seconds have gone: with TimerSeconds 60 the text must read "00:58".
            WaitUntil(() => Puzzles.Timer.txtTimer.text == TimeSpan.FromSeconds(puzzle.TimerSeconds - 2).ToString(@"mm\:ss"));

            // FrameSleepMs is 0 while host.Wait covers the puzzle's seconds, and 2 again
            // afterwards.
            host.FrameSleepMs = 0;
            host.Wait(puzzle.TimerSeconds);
            host.FrameSleepMs = 2;
            Assert.True(IsOpen("TimerExpiredDialog"));
            // When the countdown ends it shows "00:00" and the expired dialog with the puzzle's
            // own text.
            Assert.Equal("00:00", Puzzles.Timer.txtTimer.text);
            Assert.Equal(puzzle.TimerExpiredText, Puzzles.TimerExpiredText.text);
            Next("call PuzzleManager.CloseTimerExpiredDialog");
            Assert.False(IsOpen("TimerExpiredDialog"));
        }

        [Fact] // A14
        public void SkippingPastTheLastPuzzleFinishesForEveryone()
        {
            Peer bob = StartGameAsHost();
            List<string> shown = new List<string> { Current.Name };
            for (int i = 0; i < 5; i++)
            {
                Next("call PuzzleManager.SkipPuzzle");
                shown.Add(Current.Name);
            }
            // The test expects six different puzzles after five skips; one more skip ends the
            // game.
            Assert.Equal(6, shown.Distinct().Count());
            Run("call PuzzleManager.SkipPuzzle");
            // Ending the game opens the finished dialog on the app and sends NoPuzzles to the
            // peer.
            WaitUntil(() => IsOpen("PuzzlesFinishedDialog") && bob.Got("NoPuzzles"));
        }

        [Fact] // A15
        public void BreakEndDialogContinuesOrEndsTheBreakForEveryone()
        {
            Peer bob = StartGameAsHost();
            // Opening the end dialog pauses the game timer; continuing closes the dialog and keeps
            // the puzzle screen.
            Run("call ScreenManager.OpenEndGameDialog");
            Assert.True(IsOpen("EndGameDialog"));
            Assert.False(GameManager.instance.timer.timerActive);
            Run("call GameManager.HandleClickContinueBreak");
            Assert.False(IsOpen("EndGameDialog"));
            Assert.True(IsOpen("PuzzelScreen"));

            Run("call ScreenManager.OpenEndGameDialog", "call GameManager.HandleClickEndBreak");
            // Ending the break takes the app to the party screen and sends EndBreak to the peer.
            WaitUntil(() => IsOpen("PartyScreen") && bob.Got("EndBreak"));
            Assert.False(IsOpen("EndGameDialog"));
        }

        [Fact] // A16
        public void HostStopsTheGameAfterConfirming()
        {
            Peer bob = StartGameAsHost();
            Run("call GameManager.LeaveGame");
            // Leaving first asks for confirmation; only StopGame ends the game.
            Assert.True(IsOpen("GameStopConformation"));
            Run("call GameManager.StopGame");
            Assert.True(IsOpen("MainScreen"));
            // After stopping, the app is no longer host, the peer gets StopGame, and the app shows
            // no stopped dialog of its own.
            Assert.False(IsOpen("GameStopConformation") || UserManager.instance.user.host);
            WaitUntil(() => bob.Got("StopGame"));
            Assert.False(IsOpen("GameStoppedDialog"));
        }

        [Fact] // A16
        public void MemberLeavesTheGameAfterConfirming()
        {
            Peer anna = JoinGameAsMember();
            Run("call GameManager.LeaveGame");
            Assert.True(IsOpen("GameLeaveConformation"));
            // The half-second wait gives the server time to handle the member leaving.
            Run("call GameManager.StopGame", "wait 0.5");
            Assert.True(IsOpen("MainScreen"));
            Assert.False(IsOpen("GameLeaveConformation"));

            // the server dropped the member, so the host's next puzzle reaches the host only
            anna.Send("SetPuzzleID", Data("catId", "Denken", "puzzleId", "dk_rekensom", "groupId", "group1"));
            // The peer host gets its own SetPuzzleID back, so a second copy shows the server has
            // passed on the new deal.
            WaitUntil(() => anna.Received.Count(r => r.Key == "SetPuzzleID") == 2);
            Run("wait 0.5");
            // The app no longer gets puzzles once it has left.
            Assert.False(IsOpen("PuzzelScreen"));
        }
    }
}
