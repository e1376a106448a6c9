using System.Collections.Generic;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;

/// <summary>
/// this walks the user through the tutorial screens.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    // this is the instance of the script.
    public static TutorialManager instance;

    // these are the screens of the tutorial, in order.
    public List<ScreenBase> TutorialScreens = new List<ScreenBase>();

    // this is true while the tutorial is shown.
    [HideInInspector]
    public bool IsTutorialActive;

    // this is the index of the screen that is shown.
    private int currentScreen;

    /// <summary>
    /// this sets the instance to this.
    /// </summary>
    private void Awake()
    {
        // this sets the instance to this.
        instance = this;
    }

    /// <summary>
    /// this starts the tutorial at its first screen.
    /// </summary>
    public void ResetTutorial()
    {
        // this goes back to the first screen.
        currentScreen = 0;

        // this makes the tutorial active.
        IsTutorialActive = true;

        // this opens the first screen.
        TutorialScreens[currentScreen].Open();
    }

    /// <summary>
    /// this opens the next screen, or ends the tutorial after the last one.
    /// </summary>
    public void NextScreen()
    {
        // this checks if this is the last screen.
        if (currentScreen >= TutorialScreens.Count - 1)
        {
            // this ends the tutorial.
            IsTutorialActive = false;

            // this opens the username screen.
            ScreenManager.instance.OpenUsername();
            return;
        }

        // this opens the next screen.
        currentScreen++;
        TutorialScreens[currentScreen].Open();
    }

    /// <summary>
    /// this opens the previous screen, if there is one.
    /// </summary>
    public void PreviousScreen()
    {
        // this checks if there is a previous screen.
        if (currentScreen > 0)
        {
            // this opens the previous screen.
            currentScreen--;
            TutorialScreens[currentScreen].Open();
        }
    }
}
