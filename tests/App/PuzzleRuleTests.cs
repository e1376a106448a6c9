/*
 * Checks the puzzle rules through the PuzzleManager and PuzzleDataManager singletons of a started
 * app. Deal loads a named sample puzzle and hands out one piece. Pieces builds variant data by
 * hand. DrawAll empties a fresh copy of the loaded puzzles and collects what the server sent a
 * peer. A test usually calls StartApp, then sets CurrentPuzzle or loads data, then calls
 * SetPuzzlePiece or GetRandomPuzzle and reads the texts, images and sprites that result. Drawing
 * needs CreateCopy first, and Reset before a second copy.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// this checks the puzzle rules that the game jobs rest on, on the app's scene without a game.
    /// </summary>
    public class PuzzleRuleTests : AppTest
    {
        /// <summary>
        /// Expression-bodied, so each use reads the instance that exists at that moment rather than
        /// one captured before StartApp.
        /// </summary>
        static PuzzleManager Puzzles => PuzzleManager.instance;

        static PuzzleDataManager Data => PuzzleDataManager.instance;

        /// <summary>
        /// this deals a piece of a sample puzzle, as a member's app does on SetPuzzleID.
        /// </summary>
        static void Deal(string puzzleId, int piece, int players)
        {
            // SetPuzzle has to come first, because SetPuzzlePiece works on the current puzzle, as
            // the hand-built cases below show by setting CurrentPuzzle directly.
            Data.SetPuzzle("Samenwerken", puzzleId);
            Puzzles.SetPuzzlePiece(piece, players);
        }

        /// <summary>
        /// Piece IDs are the text indices: Pieces(2, "twee-0", "twee-1") gives IDs 0 and 1 under
        /// MinimumPlayerAmount 2.
        /// </summary>
        static PuzzlePieceDataWrapper Pieces(int players, params string[] texts)
        {
            PuzzlePieceDataWrapper wrapper = new PuzzlePieceDataWrapper { MinimumPlayerAmount = players };
            for (int i = 0; i < texts.Length; i++)
                wrapper.PuzzlePieces.Add(new PuzzlePieceData { ID = i, Text = texts[i] });
            return wrapper;
        }

        /// <summary>
        /// this makes a fresh copy and draws past its end; the server deals each drawn puzzle to the player.
        /// </summary>
        List<string> DrawAll(Peer player)
        {
            // Clearing first means only this draw's SetPuzzleID messages are counted.
            player.Received.Clear();
            Data.CreateCopy();
            // Seven draws exceed the six puzzles the three-player run below expects, so the last
            // draw finds the copy empty.
            for (int i = 0; i < 7; i++)
                Data.GetRandomPuzzle();
            // Messages reach the peer asynchronously, so the list is read only once NoPuzzles has
            // arrived.
            WaitUntil(() => player.Got("NoPuzzles"));
            // Ids are kept in arrival order, so index 0 is the first puzzle drawn.
            return player.Received.Where(r => r.Key == "SetPuzzleID").Select(r => r.Value.GetProperty("puzzleId").GetString()).ToList();
        }

        [Fact]
        public void FirstPuzzleShowsThePlayersOwnPieceImageAndAPiecelessPuzzleAnyText()
        {
            StartApp();
            Deal("sw_plattegrond", 1, 2);
            Assert.Equal("Zuidkant", Puzzles.PuzzlePieceText.text);
            Assert.True(Puzzles.PuzzleImageSmall.gameObject.activeSelf);
            Assert.False(Puzzles.PuzzleImage.gameObject.activeSelf);
            // The sprite is named after the piece number: piece 1 shows sprite "1".
            Assert.Equal("1", Puzzles.PuzzleImageSmall.sprite.name);
            Deal("sw_plattegrond", 0, 2);
            Assert.Equal("Jij hebt het noorden van de kaart.", Puzzles.PuzzleTextSmall.text);

            // without pieces the text is drawn from all texts, whatever piece the last puzzle gave
            Data.CurrentPuzzle = new PuzzleData { PuzzleTextList = { new PuzzleTextData { Text = "Voor iedereen", MatchingPuzzlePieceID = 0 } } };
            // Piece 1 is asked for, but the only text is for piece 0 and is still shown, and the
            // piece text is left empty.
            Puzzles.SetPuzzlePiece(1, 2);
            Assert.Equal("Voor iedereen", Puzzles.PuzzleText.text);
            Assert.Equal("", Puzzles.PuzzlePieceText.text);
        }

        [Fact]
        public void UniquePiecesGoToTheFirstPlayersThenRegularPieces()
        {
            StartApp();
            Deal("sw_spion", 0, 3);
            Assert.Equal("Jij bent de spion! Doe alsof je het woord kent.", Puzzles.PuzzlePieceText.text);
            // With three players, piece 0 got the unique spy text and piece 2 gets a regular piece
            // text.
            Deal("sw_spion", 2, 3);
            Assert.Equal("Het woord is: Fiets", Puzzles.PuzzlePieceText.text);

            // a unique piece shows its own image
            PuzzleData puzzle = new PuzzleData { HasImage = true, ImageResourceFolderName = "Plattegrond", PuzzleVariantsPlayerAmounts = { 2 } };
            puzzle.UniquePuzzlePieceVariants.Add(Pieces(2, "spion", "spion 2"));
            Data.CurrentPuzzle = puzzle;
            Puzzles.SetPuzzlePiece(1, 2);
            // Unlike the regular piece above, which used the small image, a unique piece's sprite
            // goes to the large PuzzleImage.
            Assert.Equal("1", Puzzles.PuzzleImage.sprite.name);
        }

        [Fact]
        public void PlayerAmountBetweenVariantsTakesTheLowerVariant()
        {
            StartApp();
            PuzzleData puzzle = new PuzzleData { PuzzleVariantsPlayerAmounts = { 2, 4 } };
            puzzle.PuzzlePiecesVariants.Add(Pieces(2, "twee-0", "twee-1"));
            puzzle.PuzzlePiecesVariants.Add(Pieces(4, "vier-0", "vier-1", "vier-2", "vier-3"));
            Data.CurrentPuzzle = puzzle;
            // Three players lie between the 2 and 4 variants, so the two-piece variant is used and
            // piece 1 reads "twee-1".
            Puzzles.SetPuzzlePiece(1, 3);
            Assert.Equal("twee-1", Puzzles.PuzzlePieceText.text);

            // the third player wraps round to the variant's first piece
            Puzzles.SetPuzzlePiece(2, 3);
            // Index 2 of a two-piece variant lands on index 0.
            Assert.Equal("twee-0", Puzzles.PuzzlePieceText.text);

            // fewer players than the first variant take the first variant
            Puzzles.SetPuzzlePiece(1, 1);
            Assert.Equal("twee-1", Puzzles.PuzzlePieceText.text);
        }

        [Fact]
        public void TheForcedCategoryComesFirstWhereverItStandsThenNoCategoryTwiceInARow()
        {
            StartApp();
            // Builds the JSON for one category: its ID and a list of puzzles that carry only a
            // Name.
            string Category(string id, params string[] names) => "{\"CategoryID\":\"" + id + "\",\"PuzzledataList\":[" + string.Join(",", names.Select(n => "{\"Name\":\"" + n + "\"}")) + "]}";
            string file = System.IO.Path.Combine(dataFolder, "puzzleData_gfheu.json");
            // FirstForce stands last in the file, yet GetCategory returns it first.
            System.IO.File.WriteAllText(file, "{\"PuzzleCategories\":[" + Category("A", "a1", "a2") + "," + Category("B", "b1", "b2") + "," + Category("FirstForce", "f") + "]}");
            Data.LoadPuzzleData();
            Data.CreateCopy();
            Assert.Equal("FirstForce", Data.GetCategory().CategoryID);

            Data.PlayAllForceFirstPuzzles = true;
            Data.Reset();
            Data.CreateCopy();
            List<string> drawn = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                Data.GetRandomPuzzle();
                drawn.Add(Data.CurrentPuzzle.Name);
            }
            Assert.Equal("f", drawn[0]);
            // Puzzle names start with their category letter, so differing first letters mean two
            // draws in a row came from different categories.
            Assert.NotEqual(drawn[1][0], drawn[2][0]);

            // without the file the loaded data stays
            System.IO.File.Delete(file);
            Data.LoadPuzzleData();
        }

        [Fact]
        public void DrawingSkipsPuzzlesTooBigForTheGroupAndANewCopyHasThemAllAgain()
        {
            StartApp();
            Peer player = NewPeer();
            // The peer opens a lobby and starts the game, so the server has someone to send
            // SetPuzzleID to.
            player.Send("CreateLobby", new Dictionary<string, string> { { "userId", "u-p" }, { "sendNotification", "False" }, { "location", "Kantine" }, { "userName", "Cas" }, { "groupId", "group1" } });
            player.Send("StartGame", new Dictionary<string, string> { { "groupId", "group1" } });
            WaitUntil(() => player.Got("StartGame"));

            // With a group of one, only the dk_ puzzles follow the forced ff_ one.
            GameManager.instance.GroupPlayerAmount = 1;
            List<string> dealt = DrawAll(player);
            Assert.StartsWith("ff_", dealt[0]);
            Assert.Equal(new[] { "dk_plaatje", "dk_rekensom" }, dealt.Skip(1).OrderBy(n => n));

            // the loaded data kept every puzzle that the first copy used up
            GameManager.instance.GroupPlayerAmount = 3;
            // Reset comes before DrawAll's CreateCopy, so the new copy is taken from the full
            // loaded data.
            Data.Reset();
            dealt = DrawAll(player);
            Assert.StartsWith("ff_", dealt[0]);
            Assert.Equal(new[] { "dk_plaatje", "dk_rekensom", "sw_kluis", "sw_plattegrond", "sw_spion" }, dealt.Skip(1).OrderBy(n => n));
        }

        [Fact]
        public void TimerShowsMinutesAndSeconds()
        {
            StartApp();
            ScreenManager.instance.PuzzelScreen.Open();
            GameTimer timer = GameManager.instance.timer;
            // 125.7 seconds is 2 minutes and 5.7 seconds; "02:05" shows the fraction is dropped,
            // not rounded up to 06. The timer text changes only after the puzzle screen is open
            // and a frame has run.
            timer.time = 125.7f;
            timer.StartTimer();
            host.Frame();
            Assert.Equal("02:05", timer.txtTimer.text);
        }
    }
}
