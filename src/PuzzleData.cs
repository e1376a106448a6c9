using System;
using System.Collections.Generic;

/// <summary>
/// this holds all the puzzle categories, as they are read from the puzzle data json.
/// </summary>
[Serializable]
public class PuzzleDataWrapper
{
    // this is the list of all the categories.
    public List<PuzzleCategory> PuzzleCategories = new List<PuzzleCategory>();

    /// <summary>
    /// this fills the wrapper with copies of the categories, so puzzles can be removed from the copy without touching the loaded data.
    /// </summary>
    public void CopyPuzzleDataWrapper(List<PuzzleCategory> categories)
    {
        // this makes a new list of categories.
        PuzzleCategories = new List<PuzzleCategory>();

        // this copies every category with its own list of the same puzzles.
        foreach (PuzzleCategory category in categories)
        {
            PuzzleCategories.Add(new PuzzleCategory { CategoryID = category.CategoryID, PuzzledataList = new List<PuzzleData>(category.PuzzledataList) });
        }
    }
}

/// <summary>
/// this is a category of puzzles.
/// </summary>
[Serializable]
public class PuzzleCategory
{
    // this is the id of the category.
    public string CategoryID;

    // this is the list of the puzzles in this category.
    public List<PuzzleData> PuzzledataList = new List<PuzzleData>();
}

/// <summary>
/// this is the data of one puzzle.
/// </summary>
[Serializable]
public class PuzzleData
{
    // this is the name of the puzzle, it is also its id.
    public string Name;

    // this is the title of the puzzle.
    public string PuzzleTitle;

    // this is the sub title of the puzzle.
    public string PuzzleSubTitle;

    // this is true when the host types the answer in the answer field.
    public bool HasAnswerField;

    // these are the answers that count as right.
    public List<string> Answers = new List<string>();

    // this is the instruction that is shown when the puzzle is done.
    public string Instruction;

    // this is true when the puzzle has a timer.
    public bool HasTimer;

    // this is the amount of seconds of the timer.
    public float TimerSeconds;

    // this is the text of the timer expired dialog.
    public string TimerExpiredText;

    // this is true when the puzzle shows an image.
    public bool HasImage;

    // this is the folder under Resources/Puzzles that holds the images of the puzzle.
    public string ImageResourceFolderName;

    // this is the name of the main image.
    public string ImageID;

    // this is true when every piece shows the main image.
    public bool PuzzlePiecesUseMainImage;

    // these are the texts of the puzzle.
    public List<PuzzleTextData> PuzzleTextList = new List<PuzzleTextData>();

    // these are the player amounts that the piece variants are made for, from low to high.
    public List<int> PuzzleVariantsPlayerAmounts = new List<int>();

    // these are the regular pieces, one wrapper for each player amount.
    public List<PuzzlePieceDataWrapper> PuzzlePiecesVariants = new List<PuzzlePieceDataWrapper>();

    // these are the unique pieces, one wrapper for each player amount.
    public List<PuzzlePieceDataWrapper> UniquePuzzlePieceVariants = new List<PuzzlePieceDataWrapper>();
}

/// <summary>
/// this is a text of a puzzle, matched to a piece.
/// </summary>
[Serializable]
public class PuzzleTextData
{
    // this is the text.
    public string Text;

    // this is the id of the piece that shows this text, -1 when any piece can show it.
    public int MatchingPuzzlePieceID = -1;
}

/// <summary>
/// this holds the pieces of a puzzle for a player amount.
/// </summary>
[Serializable]
public class PuzzlePieceDataWrapper
{
    // this is the player amount that these pieces are made for.
    public int MinimumPlayerAmount;

    // these are the pieces.
    public List<PuzzlePieceData> PuzzlePieces = new List<PuzzlePieceData>();
}

/// <summary>
/// this is one piece of a puzzle.
/// </summary>
[Serializable]
public class PuzzlePieceData
{
    // this is the id of the piece.
    public int ID;

    // this is the text of the piece.
    public string Text;
}
