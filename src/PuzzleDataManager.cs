/*
 * Loads puzzle categories from a JSON file in persistent storage, cleans up their text, and deals
 * puzzles out of a separate working copy so that drawn puzzles and emptied categories are removed
 * from play. The host calls CreateCopy after loading, then GetRandomPuzzle, which picks a category
 * through GetCategory and a puzzle within it, then sends the chosen ids over the socket. SetPuzzle
 * turns received ids back into CurrentCategory and CurrentPuzzle, reading the copy on the host and
 * the loaded data elsewhere. Reset brings back forced-first mode for a new round.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PuzzleDataManager : MonoBehaviour
{
	public static PuzzleDataManager instance;

	private PuzzleDataWrapper data;
    public bool PlayAllForceFirstPuzzles;
    /// <summary>
    /// Captured in Awake so Reset can restore the inspector value after GetCategory has switched
    /// useFirstForce off.
    /// </summary>
    private bool initialUseFirstForce;
	public PuzzleData CurrentPuzzle;
	private PuzzleCategory CurrentCategory;
	private PuzzleDataWrapper dataCopy;

	/// <summary>
	/// Id of the last category handed out; the random branch of GetCategory avoids drawing it twice
	/// in a row.
	/// </summary>
	private string LastCategorie;
	private string forceFirstCategorie = "FirstForce";
	public bool useFirstForce = true;
	void Awake()
	{
		instance = this;
        initialUseFirstForce = useFirstForce;
    }
	void Start()
	{
		LoadPuzzleData();
	}

	public void LoadPuzzleData()
	{
		string res = null;
		// When the file is missing, data stays unset and only a warning is logged.
		if(File.Exists(Application.persistentDataPath + "/puzzleData_gfheu.json"))
		{
			StreamReader file = new StreamReader(Application.persistentDataPath + "/puzzleData_gfheu.json");
			res = file.ReadToEnd();
			file.Close();
		}

		if(res != null)
		{
			data = JsonUtility.FromJson<PuzzleDataWrapper>(res);
			foreach(PuzzleCategory cat in data.PuzzleCategories)
			{
				foreach(PuzzleData puzzle in cat.PuzzledataList)
				{
					// Stored answers are lowercased once here, so all of them are lower case after
					// loading.
					for(int i = 0; i < puzzle.Answers.Count; i++)
                        puzzle.Answers[i] = puzzle.Answers[i].ToLower();

                    for (int i = 0; i < puzzle.PuzzleTextList.Count; i++)
                        puzzle.PuzzleTextList[i].Text = puzzle.PuzzleTextList[i].Text.Replace(@"\n", "\n");
                    // Turns the two-character sequence backslash n of the data into a line break.
                    puzzle.Instruction = puzzle.Instruction.Replace(@"\n", "\n");
                }
			}
		}
		else
		{
			Debug.LogWarning("no such file at the specified path!");
		}
	}

	public void CreateCopy()
	{
		dataCopy = new PuzzleDataWrapper();
		// GetRandomPuzzle and GetCategory remove puzzles and categories from dataCopy's lists, not
		// from data's.
		dataCopy.CopyPuzzleDataWrapper(data.PuzzleCategories);
	}

	/// <summary>
	/// Matches a category by CategoryID and then a puzzle by Name; if several match, the last one
	/// wins, and if none match, the previous CurrentCategory or CurrentPuzzle stays.
	/// </summary>
	public void SetPuzzle(string catID, string puzzleID)
	{
		if(UserManager.instance.user.host)
		{
			foreach(PuzzleCategory cat in dataCopy.PuzzleCategories)
			{
				if(cat.CategoryID.Equals(catID))
				{
					CurrentCategory = cat;
				}
			}
		}
		else
		{
			foreach(PuzzleCategory cat in data.PuzzleCategories)
			{
				if(cat.CategoryID.Equals(catID))
				{
					CurrentCategory = cat;
				}
			}
		}

		foreach(PuzzleData puzzle in CurrentCategory.PuzzledataList)
        {
            if (puzzle.Name.Equals(puzzleID))
            {
                CurrentPuzzle = puzzle;
            }
        }
	}

	/// <summary>
	/// Each call first removes the previously chosen CurrentPuzzle from its category, dropping the
	/// category once it is empty, so a puzzle counts as used only when the next one is drawn. When
	/// nothing is left, NoPuzzles is sent with the group id instead.
	/// </summary>
	public void GetRandomPuzzle()
	{
		if(dataCopy.PuzzleCategories.Count == 0)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("groupId", UserManager.instance.user.userGroupId);
			SocketManager.instance.SendEvent(Events.NoPuzzles, data);
			return;
		}
		
		if(CurrentCategory != null)
		{
			CurrentCategory.PuzzledataList.Remove(CurrentPuzzle);

			if(CurrentCategory.PuzzledataList.Count == 0)
			{
				dataCopy.PuzzleCategories.Remove(CurrentCategory);
			}
		}

		if(dataCopy.PuzzleCategories.Count == 0)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("groupId", UserManager.instance.user.userGroupId);
			SocketManager.instance.SendEvent(Events.NoPuzzles, data);
			return;
		}

		// A null category makes the method call itself again; by then GetCategory has switched off
		// forced mode.
		CurrentCategory = GetCategory();

		

		if(CurrentCategory != null)
		{
			int rand = Random.Range(0, CurrentCategory.PuzzledataList.Count);
			CurrentPuzzle = CurrentCategory.PuzzledataList[rand];
			bool pieceAmountAvailable = false;
			
			// A puzzle with piece variants is accepted only if the group reaches at least one
			// listed player amount. With amounts [4, 6] and 3 players none fits, so the recursive
			// call removes this puzzle first and draws another.
			if(CurrentPuzzle.PuzzlePiecesVariants.Count + CurrentPuzzle.UniquePuzzlePieceVariants.Count != 0)
			{
				for(int i = 0; i < CurrentPuzzle.PuzzleVariantsPlayerAmounts.Count; i++)
				{
					if(GameManager.instance.GroupPlayerAmount >= CurrentPuzzle.PuzzleVariantsPlayerAmounts[i])
					{
						pieceAmountAvailable = true;
						break;
					}
				}
				
				if(pieceAmountAvailable)
				{
					Dictionary<string, string> data = new Dictionary<string, string>();
					data.Add("catId", CurrentCategory.CategoryID);
					data.Add("puzzleId", CurrentPuzzle.Name);
					data.Add("groupId", UserManager.instance.user.userGroupId);
					SocketManager.instance.SendEvent(Events.SetPuzzleID, data);
				}
				else
				{
					GetRandomPuzzle();
				}
			}
			else
			{
				// Puzzles without any piece variants are accepted whatever the group size.
				Dictionary<string, string> data = new Dictionary<string, string>();
				data.Add("catId", CurrentCategory.CategoryID);
				data.Add("puzzleId", CurrentPuzzle.Name);
				data.Add("groupId", UserManager.instance.user.userGroupId);
				SocketManager.instance.SendEvent(Events.SetPuzzleID, data);
			}
			
			
		}
		else
		{
			GetRandomPuzzle();
		}
	}

	/// <summary>
	/// In forced mode, the category whose id is "FirstForce" is returned. Without
	/// PlayAllForceFirstPuzzles it is removed from the copy and forced mode ends, so exactly one
	/// puzzle comes from it. With it, the category stays until GetRandomPuzzle empties it.
	/// </summary>
	public PuzzleCategory GetCategory()
	{
		if(useFirstForce)
		{
			int index = -1;
			for(int i = 0; i < dataCopy.PuzzleCategories.Count; i++)
			{
				if(dataCopy.PuzzleCategories[i].CategoryID.Equals(forceFirstCategorie))
				{
					index = i;
					break;
				}
			}

			// Once the forced category has left the copy, categories are drawn at random.
			if(index == -1)
			{
				useFirstForce = false;
				return null;
			}

			PuzzleCategory category = dataCopy.PuzzleCategories[index];
			LastCategorie = category.CategoryID;

            if (!PlayAllForceFirstPuzzles)
            {
                useFirstForce = false;
                dataCopy.PuzzleCategories.Remove(category);
            }

			// An empty forced category also ends forced mode and returns null.
			if(category.PuzzledataList.Count == 0)
			{
				useFirstForce = false;
				return null;
			}
			return category;
		}
		else
		{
			// Redraws while the pick equals LastCategorie, unless it is the only category left.
			// With categories A and B and last A, drawing A recurses until B comes up.
			int index = Random.Range(0, dataCopy.PuzzleCategories.Count);
			PuzzleCategory cat = dataCopy.PuzzleCategories[index];
			
			if(cat.CategoryID.Equals(LastCategorie) && dataCopy.PuzzleCategories.Count > 1)
			{
				return GetCategory();
			}
			else
			{
				LastCategorie = cat.CategoryID;
				return cat;
			}
		}
		
		return null;
	}

    /// <summary>
    /// Clears LastCategorie so the first random draw may be any category.
    /// </summary>
    public void Reset()
    {
		LastCategorie = string.Empty;
		useFirstForce = initialUseFirstForce;
    }
}
