using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the all the game ui. Mostly this handles the puzzle data.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
    // this is the instance of the script.
    public static PuzzleManager instance;

    /// <summary>
    /// These fields are assigned in the inspector, and every one of them is dereferenced without a
    /// null check in SetFooter and SetPuzzlePiece.
    /// </summary>
    [Header("Puzzle Data")]
    // this is the puzzel title.
    public Text PuzzleTitle;

    // this is the puzzel sub title.
    public Text PuzzleSubTitle;

    // this is the puzzle image.
    public Image PuzzleImage;

    // this is the small puzzel image.
    public Image PuzzleImageSmall;

    // this is the puzzel text.
    public Text PuzzleText;

    // this is the small puzzel text
    public Text PuzzleTextSmall;

    // this is the puzzel piece text.
    public Text PuzzlePieceText;

    // this is the attention animation that is highlighting the footer.
    public DOTweenAnimation AttentionAnim;

    /// <summary>
    /// Which of the Footer and the Ready button is shown is decided only in SetFooter. A host sees
    /// one of the two and a non-host sees neither.
    /// </summary>
    [Header("Host Footer")]
    // this is the footer that only the host can see.
    public GameObject Footer;

    // this is the button for the host to use when he wants to send the players to the next puzzle.
    public Button Ready;

    // this is the input field where the host can put the player answer.
    public InputField AnswerField;

    // this is the wrong animation for when the player answers wrong.
    public DOTweenAnimation WrongGlow;

    /// <summary>
    /// Timer is only configured and started by SetPuzzlePiece when the current puzzle has a timer.
    /// When the puzzle has no timer, the Timer object is deactivated rather than stopped.
    /// </summary>
    [Header("Game Timer")]
    // this is the timer.
    public GameTimer Timer;

    // this is the timer bubble.
    public Image TimerBubble;

    // this is the text of the timber expired dialog.
    public Text TimerExpiredText;

    /// <summary>
    /// The answer dialog text is built from the stored lowered answer. It therefore shows the
    /// lower-case form of what the host typed.
    /// </summary>
    [Header("Answer Dialog")]
    // this is the text of the answer dialog.
    public Text AnswerDialogText;

    /// <summary>
    /// The same InstructionText is filled both after a correct answer and when the host readies
    /// without an answer field.
    /// </summary>
    [Header("Instruction Dialog")]
    // this is the instruction dialog text.
    public Text InstructionText;

    // this is the image of the puzzle piece that will only be used if there is a main image.
    private Sprite pieceImage;

    // this is the users answer.
    private string answer;

    /// inital value on -1 this way -1 means that the variable is not assigned so no null references can happen.
    /// this int is the ID of the puzzle piece if there are any puzzle pieces.
    private int pieceID = -1;

    /// <summary>
    /// On awake we set the instance to this.
    /// </summary>
    private void Awake()
    {
        // this sets our instance to this.
        instance = this;
    }

    /// <summary>
    /// this functions sets the Footer aka the screen that the host can see.
    /// </summary>
    public void SetFooter()
    {
        // this checks if the user is the host.
        if(UserManager.instance.user.host && PuzzleDataManager.instance.CurrentPuzzle.HasAnswerField)
        {
            // this plays the attention animation on the footer.
            AttentionAnim.DOPlayById("0");

            // this will activate the footer.
            Footer.SetActive(true);

            // this will disable the ready button.
            Ready.gameObject.SetActive(false);
        }
        // otherwise this will show the ready button.
        else if(UserManager.instance.user.host)
        {
            // this will disable the footer.
            Footer.SetActive(false);

            // this will enable the ready button.
            Ready.gameObject.SetActive(true);
        }
        // otherwise this will make the footer and Ready button inactive.
        else
        {
            // this will disable the footer.
            Footer.SetActive(false);

            // this will disable the ready button.
            Ready.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This function sets the correct puzzle piece.
    /// </summary>
    /// <param name="piece">this piece that has been selected</param>
    /// <param name="playerAmount">this is the amount of players that played the game.</param>
    public void SetPuzzlePiece(int piece, int playerAmount)
    {
        // Here we reset the puzzle piece text.
        PuzzlePieceText.text = string.Empty;

        // this starts with no piece, so a puzzle without pieces keeps pieceID on -1.
        pieceID = -1;

        /// here we check if the puzzle has any puzzle pieces..
        if(PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesVariants.Count + PuzzleDataManager.instance.CurrentPuzzle.UniquePuzzlePieceVariants.Count > 0)
        {
            // this is a local variable that will help us get the correct player amount
            int correctPlayerAmount = -1;

            // this loops trough all the puzzle variant player amounts.
            for (int i = 0; i < PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts.Count; i++)
            {
                // this checks if the amount has the same value as the player amount.
                if (PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts[i] == playerAmount)
                {
                    // this sets the correct player amount to the same value as the player amount.
                    correctPlayerAmount = PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts[i];

                    // this breaks out of the loop. we don't need to loop any further.
                    break;
                }
                // otherwise this will check if the player amount that is inside the variant minimum player is bigger then the current variant Player amount minus one
                else if (PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts[i] > playerAmount)
                {
                    // this sets the correct amount to the previous index because we've already looped throug it, or to the first amount when there is none before it.
                    correctPlayerAmount = PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts[i > 0 ? i - 1 : 0];

                    // this breaks out of the loop because we don't need to keep looping.
                    break;
                }
            }

            /// this checks if the correct player amount is still the same as it was at the start.
            if(correctPlayerAmount == -1)
            {
                // this sets the correct player amount to the max player amount.
                correctPlayerAmount = PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts[PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts.Count - 1];
            }

            // this variable holds the unique puzzle pieces
            PuzzlePieceDataWrapper uniquePieces = null;
            
            // this variable holds the regular puzzle pieces
            PuzzlePieceDataWrapper regularPieces = null;

            /// here we check if the puzzle has any unique puzzle pieces.
            if (PuzzleDataManager.instance.CurrentPuzzle.UniquePuzzlePieceVariants.Count > 0)
            {
                // this loops trough all the unique puzzle pieces.
                foreach(PuzzlePieceDataWrapper puzzlePieceWrapper in PuzzleDataManager.instance.CurrentPuzzle.UniquePuzzlePieceVariants)
                {
                    // this checks if the puzzle has the same amount as the correct player amount.
                    if(puzzlePieceWrapper.MinimumPlayerAmount == correctPlayerAmount)
                    {
                        // this sets the unique puzzle pieces to the correct pieces.
                        uniquePieces = puzzlePieceWrapper;
                    }
                }
            }

            /// here we check if the puzzle also has the regular puzzle pieces.
            if (PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesVariants.Count > 0)
            {
                // this loops trough all the regular puzzle pieces.
                foreach (PuzzlePieceDataWrapper puzzlePieceWrapper in PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesVariants)
                {
                    // this checks if the puzzle has the same amount as the correct player amount.
                    if (puzzlePieceWrapper.MinimumPlayerAmount == correctPlayerAmount)
                    {
                        // this sets the regular puzzle pieces to the correct pieces.
                        regularPieces = puzzlePieceWrapper;
                    }
                }
            }

            // this checks if this unique pieces is not equal to null.
            if (uniquePieces != null)
            {
                /// First we check if the piece number is still within the unique pieces.
                if (piece <= uniquePieces.PuzzlePieces.Count - 1)
                {
                    // this loops trough all the unique pieces.
                    foreach (PuzzlePieceData variant in uniquePieces.PuzzlePieces)
                    {
                        // this checks if the variant id is the same as the passed piece
                        if (variant.ID == piece)
                        {
                            // the sets the text of the piece text to the variant piece text.
                            PuzzlePieceText.text = variant.Text;

                            // this sets the piece ID, so the image and text below are this piece's.
                            pieceID = variant.ID;
                        }
                    }
                }

                // otherwise we search the regular pieces.
                else
                {
                    // this removes the size of the unique pieces from the piece number.
                    piece -= uniquePieces.PuzzlePieces.Count;
                    
                    // this will then loop trough the regular pieces with the new piece id piece number.
                    AssignPiece(piece, regularPieces);
                }
            }

            // otherwise we directly loop through all the regular puzzle pieces.
            else
            {
                // When there is no unique-piece variant for this player count, the raw piece index
                // goes straight to the regular pieces. If regularPieces is also null, AssignPiece
                // throws.
                AssignPiece(piece, regularPieces);
            }
        }

        // here we check if the puzzle has a image and it also checks if it's using the text as the main bulk.
        if(PuzzleDataManager.instance.CurrentPuzzle.HasImage && PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count > 0)
        {
            // this enables the small image gameobject
            PuzzleImageSmall.gameObject.SetActive(true);

            // this disables the main image gameObject
            PuzzleImage.gameObject.SetActive(false);

            // this checks if the puzzle piece uses the main image
            if(PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesUseMainImage)
            {
                // This path is built from the folder name and ImageID, so every piece of this
                // puzzle shares the one main sprite. Resources.Load returns null when the path
                // does not exist, and the image is then left with no sprite.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + PuzzleDataManager.instance.CurrentPuzzle.ImageID);

                // Text-based puzzles show the image in the small slot so that the text has room
                // beside it.
                PuzzleImageSmall.sprite = pieceImage;
            }

            // this gets the puzzle piece image from the piece ID
            else
            {
                // pieceID has been set for this piece above, so the sprite is this piece's.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + pieceID);

                // If the load failed, this assigns null.
                PuzzleImageSmall.sprite = pieceImage;
            }
        }

        // this checks if the puzzle has an image and it also checks if this is image based.
        else if (PuzzleDataManager.instance.CurrentPuzzle.HasImage && PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count == 0)
        {
            // this disables the small image gameObject.
            PuzzleImageSmall.gameObject.SetActive(false);

            // this enables the main image gameObject
            PuzzleImage.gameObject.SetActive(true);

            // this checks if the puzzle piece uses the main image
            if (PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesUseMainImage)
            {
                // Image-only puzzles, meaning those with no text entries, use the large image
                // slot.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + PuzzleDataManager.instance.CurrentPuzzle.ImageID);

                // A null sprite here leaves the large image blank while it stays active.
                PuzzleImage.sprite = pieceImage;
            }

            // this gets the puzzle piece image from the piece ID
            else
            {
                // This uses the same pieceID as above, set for the current piece.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + pieceID);

                // The sprite is replaced on every call, so nothing from the previous puzzle is
                // kept.
                PuzzleImage.sprite = pieceImage;
            }
        }

        // this checks if the puzzle has an image and see if it variant image based.
        else if (PuzzleDataManager.instance.CurrentPuzzle.HasImage && PuzzleDataManager.instance.CurrentPuzzle.PuzzleVariantsPlayerAmounts.Count > 0)
        {
            // this disables the small image gameObject.
            PuzzleImageSmall.gameObject.SetActive(false);

            // this enables the main image gameObject
            PuzzleImage.gameObject.SetActive(true);

            // this checks if the puzzle piece uses the main image
            if (PuzzleDataManager.instance.CurrentPuzzle.PuzzlePiecesUseMainImage)
            {
                // This branch is only reached when PuzzleTextList is neither empty nor non-empty,
                // which is impossible because the first two branches already cover both cases, so
                // this code never runs.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + PuzzleDataManager.instance.CurrentPuzzle.ImageID);

                // Same assignment as in the image-only branch.
                PuzzleImage.sprite = pieceImage;
            }

            // this gets the puzzle piece image from the piece ID
            else
            {
                // Same lookup by pieceID as above.
                pieceImage = Resources.Load<Sprite>("Puzzles/" + PuzzleDataManager.instance.CurrentPuzzle.ImageResourceFolderName + "/" + pieceID);

                // The large image is shown even when the load returned null.
                PuzzleImage.sprite = pieceImage;
            }
        }

        // otherwise we just disable the image.
        else
        {
            // this disables the main image gameObject
            PuzzleImage.gameObject.SetActive(false);

            // this disables the small image gameObject.
            PuzzleImageSmall.gameObject.SetActive(false);
        }

        // this sets the title of the puzzle.
        PuzzleTitle.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTitle;

        // this sets the sub title of the piece
        PuzzleSubTitle.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleSubTitle;

        // this resets the puzzle text
        PuzzleText.text = string.Empty;
        PuzzleTextSmall.text = string.Empty;

        // this checks if the piece ID is equal to -1. This will then be true if the puzzle doesn't have any puzzle pieces.
        if(pieceID == -1)
        {
            // this checks if the puzzle has the puzzle text
            int amount = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count;

            // this checks if the text amount is bigger then 0.
            if (amount > 0)
            {
                // this generates a new number between the count of the puzzle text list.
                int textIndex = Random.Range(0, amount);

                // this checks if the puzzle has an image so the small puzzle text component cna be used.
                if (PuzzleDataManager.instance.CurrentPuzzle.HasImage)
                {
                    // this sets the small text to the text of the text list.
                    PuzzleTextSmall.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[textIndex].Text;
                }
                else
                {
                    // this sets the puzzle text to the text of the textlist.
                    PuzzleText.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[textIndex].Text;
                }
            }
        }

        // otherwise we loop for the text.
        else
        {
            // this loops trough all the puzzle text datas.
            for (int i = 0; i < PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count; i++)
            {
                // this checks if the pieceID Is the same as the matching puzzle piece ID.
                if (pieceID == PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[i].MatchingPuzzlePieceID)
                {
                    // this checks if the puzzle has an image so the small puzzle text component cna be used.
                    if (PuzzleDataManager.instance.CurrentPuzzle.HasImage)
                    {
                        // this sets the small text to the text of the text list.
                        PuzzleTextSmall.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[i].Text;
                    }
                    else
                    {
                        // this sets the puzzle text to the text of the textlist.
                        PuzzleText.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[i].Text;
                    }
                }
            }

            // this checks if this puzzle has random instructions and if the puzzle text it uses is still empty.
            if ((PuzzleDataManager.instance.CurrentPuzzle.HasImage ? PuzzleTextSmall : PuzzleText).text.Equals(string.Empty) && PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count > 0)
            {
                // this is the list with all the text IDs that matching the pieces.
                List<int> randomMatchingIDs = new List<int>();

                // this loops trough all the puzzle text list.
                for (int i = 0; i < PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList.Count; i++)
                {
                    // this check if the puzzle text has a matching puzzle piece id that is equal to -1
                    if (PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[i].MatchingPuzzlePieceID == -1)
                    {
                        // this adds the text index to the list.
                        randomMatchingIDs.Add(i);
                    }
                }

                // this check if the list count is bigger then 0.
                if (randomMatchingIDs.Count > 0)
                {
                    // this generates a new random integer between the count of the list.
                    int textIndex = Random.Range(0, randomMatchingIDs.Count);

                    // this checks if the puzzle has an image so the small puzzle text component cna be used.
                    if (PuzzleDataManager.instance.CurrentPuzzle.HasImage)
                    {
                        // this sets the small text to the text of the text list.
                        PuzzleTextSmall.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[randomMatchingIDs[textIndex]].Text;
                    }
                    else
                    {
                        // this sets the puzzle text to the text of the textlist.
                        PuzzleText.text = PuzzleDataManager.instance.CurrentPuzzle.PuzzleTextList[randomMatchingIDs[textIndex]].Text;
                    }
                }
            }
        }

        // this checks if the puzzle has a timer
        if(PuzzleDataManager.instance.CurrentPuzzle.HasTimer)
        {
            // this will activate the timer bubble
            TimerBubble.gameObject.SetActive(true);

            // this sets the timer To what it has to be.
            Timer.time = PuzzleDataManager.instance.CurrentPuzzle.TimerSeconds;

            // this resets the timer
            Timer.ResetTimer();

            // this starts the timer again.
            Timer.StartTimer();
            
            // this will activate the timer gameObject.
            Timer.gameObject.SetActive(true);
        }

        // this will just still disable the timer bubble
        else
        {
            // this will disable the timer bubble
            TimerBubble.gameObject.SetActive(false);

            // this will disable the timer
            Timer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This function will look for the current piece that is in use.
    /// </summary>
    /// <param name="piece">this is the piece get id to find out what piece needs to be found.</param>
    /// <param name="regularPieces">this is the list with all the regular pieces.</param>
    public void AssignPiece(int piece, PuzzlePieceDataWrapper regularPieces)
    {
        // this checks if the list only has one piece
        if(regularPieces.PuzzlePieces.Count == 1)
        {
            // this sets the piece text
            PuzzlePieceText.text = regularPieces.PuzzlePieces[0].Text;

            // this sets the piece ID to the first one in the list.
            pieceID = 0;
        }

        /// First we check if the piece number is still within the regular pieces.
        else if (piece <= regularPieces.PuzzlePieces.Count - 1)
        {
            // this loops trough all the regular pieces.
            foreach (PuzzlePieceData variant in regularPieces.PuzzlePieces)
            {
                // this checks if the variant id is the same as the passed piece
                if (variant.ID == piece)
                {
                    // the sets the text of the piece text to the variant piece text.
                    PuzzlePieceText.text = variant.Text;

                    // pieceID is only set on an ID match. If no ID matches, it stays -1.
                    pieceID = variant.ID;
                }
            }
        }

        // Otherwise we search again.
        else
        {
            // this removes the size of the regular pieces from the piece number.
            piece -= regularPieces.PuzzlePieces.Count;

            // this checks this piece has a size of the regular pieces count.
            if (piece <= regularPieces.PuzzlePieces.Count - 1)
            {
                // this will then loop trough the regular pieces with the new piece id piece number.
                foreach (PuzzlePieceData variant in regularPieces.PuzzlePieces)
                {
                    // this checks if the variant id is the same as the passed piece
                    if (variant.ID == piece)
                    {
                        // the sets the text of the piece text to the variant piece text.
                        PuzzlePieceText.text = variant.Text;

                        // After one subtraction the index is matched again. For example, with 3
                        // regular pieces, piece 4 becomes 1.
                        pieceID = variant.ID;
                    }
                }
            }

            // otherwise we just count again.
            else
            {
                // This recursion wraps the index modulo the count, so with 3 pieces, piece 7
                // becomes 7, then 4, then 1. A count of 0 never shrinks the index and recurses
                // without end.
                AssignPiece(piece, regularPieces);
            }
        }
    }

    /// <summary>
    /// A function that sends the player answer to the server.
    /// </summary>
    public void SendAnswer()
    {
        // this sets the answer to the answer field.
        answer = AnswerField.text;

        // this lowers the answer text.
        answer = answer.ToLower();

        // A bool that is used to see if the servers and optional answer matches the users answer.
        bool match;

        // this checks if the answer is one of the correct optional answers
        if (PuzzleDataManager.instance.CurrentPuzzle.Answers.Contains(answer))
        {
            // this is a true statement so the server knows that it is the right answer.
            match = true;
        }
        // otherwise this is a false statement so the server knows that it is not the right answer.
        else
        {
            // this is a false statement so the server knows that it is not the right answer.
            match = false;
        }

        // this is a dictionary that will hold the parameters.
        Dictionary<string, string> data = new Dictionary<string, string>();

        // this adds a new value to the dictionary This is the answer that holds the true or false value.
        data.Add(
             "answer",
             match.ToString());

        // this sends the event and the data to the sever.
        SocketManager.instance.SendEvent(Events.SendAnswerValidation, data);
    }

    /// <summary>
    /// This function gets the result from the validation server.
    /// </summary>
    /// <param name="result">this is the result from the validation.</param>
    public void GetResult(bool result)
    {
        // this checks if the result is true
        if (result)
        {
            // this checks if this puzzle has any instructions
            if (PuzzleDataManager.instance.CurrentPuzzle.Instruction != string.Empty)
            {
                // this sets the instruction text
                InstructionText.text = PuzzleDataManager.instance.CurrentPuzzle.Instruction;

                // this stops the timer, so it can't expire behind the dialog.
                GameManager.instance.timer.StopTimer();

                // this opens the instruction dialog
                ScreenManager.instance.OpenInstructionDialog();
            }
            else
            {
                // this sets the answer dialog text
                AnswerDialogText.text = "'" + answer + "' is het goede antwoord!";

                // this stops the timer
                GameManager.instance.timer.StopTimer();

                // this opens the answer dialog
                ScreenManager.instance.OpenCorrectAnswerDialog();
            }
        }
        
        // otherwise we rewind and play the wrong animation
        else
        {
            // Rewinding first lets the glow replay from the start on repeated wrong answers;
            // without the rewind, a finished tween would not play again.
            WrongGlow.DORewind();
            // DOPlay only resumes the tween, which is why the rewind above is needed.
            WrongGlow.DOPlay();
        }
    }    
    
    /// <summary>
    /// This function will be called when the host ready's with the current puzzle.
    /// </summary>
    public void ReadyWithPuzzle()
    {
        // this checks if this puzzle has any instructions
        if (PuzzleDataManager.instance.CurrentPuzzle.Instruction != string.Empty)
        {
            // this sets the instruction text
            InstructionText.text = PuzzleDataManager.instance.CurrentPuzzle.Instruction;

            // this stops the timer, so it can't expire behind the dialog.
            GameManager.instance.timer.StopTimer();

            // this opens the instruction dialog
            ScreenManager.instance.OpenInstructionDialog();
        }
        
        // otherwise this will get the next random puzzle.
        else
        {
            // With no instruction text, the host goes straight to the next puzzle.
            PuzzleDataManager.instance.GetRandomPuzzle();
        }
    }

    /// <summary>
    /// this function will be called when the player decides to close the instruction dialog. aka. when the host continues.
    /// </summary>
    public void CloseInstructionDialog()
    {
        // The next puzzle is requested before the dialog closes, so the new puzzle data is in
        // place when the screen becomes visible again.
        PuzzleDataManager.instance.GetRandomPuzzle();

        // Only the instruction dialog is closed here; the answer field is left as it is.
        ScreenManager.instance.CloseInstructionDialog();
    }

    /// <summary>
    /// this function will be called when the player decides to close the correct answer dialog.
    /// </summary>
    public void CloseCorrectAnswerDialog()
    {
        // The field is cleared before loading the next puzzle, so the last answer does not carry
        // over to it.
        AnswerField.text = string.Empty;

        // The next puzzle is loaded only after the correct-answer dialog has been confirmed.
        PuzzleDataManager.instance.GetRandomPuzzle();

        // This close does not reset CurrentOpenDialog, which keeps pointing at this dialog.
        ScreenManager.instance.CloseCorrectAnswerDialog();
    }

    /// <summary>
    /// this function will be called when the player decides to close this dialog.
    /// </summary>
    public void CloseTimerExpiredDialog()
    {
        // As with a correct answer, the typed text is discarded when time runs out.
        AnswerField.text = string.Empty;

        // An expired timer moves the game on to the next puzzle, just as a correct answer does.
        PuzzleDataManager.instance.GetRandomPuzzle();

        // The dialog is closed last, after the new puzzle has been requested.
        ScreenManager.instance.CloseTimerExpiredDialog();
    }

    /// <summary>
    /// this function will be called when the timer runs out.
    /// </summary>
    public void TimerExpired()
    {
        // this check if this user is the  host.
        if (UserManager.instance.user.host)
        {
            // this sets the timer expired text to the puzzle data text.
            TimerExpiredText.text = PuzzleDataManager.instance.CurrentPuzzle.TimerExpiredText;

            // tehis stops the timer sound from playing beceuse the timer ran out.
            GameManager.instance.timer.StopTimer();

            // this will open the time expired dialog
            ScreenManager.instance.OpenTimerExpiredDialog();
        }
    }

    /// <summary>
    /// this function resets the page and sets the correct states on the buttons etc.
    /// </summary>
    public void Reset()
    {
        // Resetting only re-evaluates host and answer-field visibility. It does not touch the
        // puzzle text, the image or the timer.
        SetFooter();
    }

    /// <summary>
    /// this function will be called when the host wants to skip the puzzle.
    /// </summary>
    public void SkipPuzzle()
    {
        // Skipping only requests a new puzzle; no answer or validation event is sent.
        PuzzleDataManager.instance.GetRandomPuzzle();
    }
}
