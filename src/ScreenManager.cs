using GARDEREL.Tech.ScreenControl;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this manages all the screens in the game.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    // this is the instance of the script.
    public static ScreenManager instance;

    /// <summary>
    /// These screens are assigned in the inspector. Each Open and Close call below dereferences
    /// them without a null check.
    /// </summary>
    [Header("Screens")]
    // this is the username screen.
    public ScreenBase UserNameScreen;

    // this is the Set Group Screen
    public ScreenBase SetGroupScreen;

    // this is the seg group name screen.
    public ScreenBase SetGroupNameScreen;
    
    // this is the set group Location screen.
    public ScreenBase GroupLocationsScreen;

    // this is the set group info screen.
    public ScreenBase GroupInfoScreen;

    // this is the main screen.
    public ScreenBase MainScreen;

    // this is the puzzle screen.
    public ScreenBase PuzzelScreen;

    // this is the party screen
    public ScreenBase PartyScreen;

    // this is the location screen.
    public ScreenBase LocationScreen;

    // this is the lobby screen where user can join and create games.
    public ScreenBase LobbyScreen;

    // this is the participant screen. this returns the amount of players and the group ID.
    public ScreenBase ParticipateScreen;

    // this is the schedule screen.
    public ScreenBase ScheduleScreen;

    // this is the information screen.
    public ScreenBase InfoScreen;

    /// <summary>
    /// Only the Open methods record CurrentOpenDialog; closing a dialog never clears it.
    /// </summary>
    [Header("Dialogs")]
    // this is the already running dialog.
    public ScreenBase AlreadyRunningDialog;

    // this is the instruction dialog.
    public ScreenBase InstructionDialog;

    // this is the correct answer dialog.
    public ScreenBase CorrectAnswerDialog;

    // this is the timer expired dialog.
    public ScreenBase TimerExpiredDialog;

    // this is the end game dialog
    public ScreenBase EndGameDialog;

    // this is the puzzels finished dialog.
    public ScreenBase PuzzlesFinishedDialog;

    // this is the user info dialog.
    public ScreenBase UserInfoDialog;

    // this is the leave dialog when the host wants to leave.
    public ScreenBase LeaveConformationDialog;

    // this is the GameStopped dialog for players.
    public ScreenBase GameStoppedDialog;

    // this is the Game stop conformation for host.
    public ScreenBase GameStopConformation;

    // this is the game left conformation for player.
    public ScreenBase GameLeaveConformation;

    // this is the server error dialog.
    public ScreenBase ServerErrorDialog;

    /// <summary>
    /// The splash is opened on its own, and OpenAfterSplash decides what comes next.
    /// </summary>
    [Header("Splash")]
    // this is the splash
    public ScreenBase Splash;

    // this is a bool that returns true if the error dialog is open.
    [HideInInspector]
    public bool ErrorDialogIsOpen;

    // this holds the current open dialog so we can close it.
    private ScreenBase CurrentOpenDialog;

    /// <summary>
    /// this sets the instance to this game.
    /// </summary>
    public void Awake()
    {
        // this sets the instance to this.
        instance = this;
    }

    /// <summary>
    /// this function opens the username screen.
    /// </summary>
    public void OpenUsername()
    {
        // this opens the username screen
        UserNameScreen.Open();
    }

    /// <summary>
    /// this function opens the group screen
    /// </summary>
    public void OpenGroup()
    {
        // this opens the set group screen.
        SetGroupScreen.Open();
    }

    /// <summary>
    /// tis function opens the sroup nam ecreen
    /// </summary>
    public void OpenGroupName()
    {
        // this opens the set group name screen.
        SetGroupNameScreen.Open();
    }

    /// <summary>
    /// this function opens the group Location screen
    /// </summary>
    public void OpenGroupLocations()
    {
        // this opens the set gorup Location screen.
        GroupLocationsScreen.Open();
    }

    /// <summary>
    /// this function opens the Group info screen.
    /// </summary>
    public void OpenGroupInfo()
    {
        // this opens the group info screen.
        GroupInfoScreen.Open();
    }
    
    /// <summary>
    /// this function opens the main screen.
    /// </summary>
    public void OpenMain()
    {
        // this sets the isCreating lobby bool to false. It's default since the user can't access this without pressing pasrticipate
        GameManager.instance.isCreatingLobby = false;

        // this sets the host state to false.
        UserManager.instance.user.SetHost(false);

        // this resets the active session.
        PuzzleDataManager.instance.Reset();

        // this opens the main screen.
        MainScreen.Open();
    }

    /// <summary>
    /// this function opens the lobby screen.
    /// </summary>
    public void OpenLobby()
    {
        // this closes the Location screen.
        LocationScreen.Close();

        // this opens the lobby screen.
        LobbyScreen.Open();
    }

    /// <summary>
    /// this function opens the game screen
    /// </summary>
    public void OpenGame()
    {
        // The footer is reset before the puzzle screen opens, so host controls match the current
        // puzzle as soon as the screen shows.
        PuzzleManager.instance.Reset();

        // this opens the puzzle screen.
        PuzzelScreen.Open();
    }

    /// <summary>
    /// his function opens the party screen.
    /// </summary>
    public void OpenParty()
    {
        // this closes the dialogs screen.
        InstructionDialog.Close();
        // Every game dialog is closed unconditionally, so none of them stays stacked over the
        // party screen.
        CorrectAnswerDialog.Close();
        // Closing is done even when these dialogs are already closed.
        TimerExpiredDialog.Close();
        // The end game dialog is included, so it is dismissed along with the others when returning
        // to the party.
        EndGameDialog.Close();
        // Closing the puzzles finished dialog here means the party screen is left with no game
        // dialog on top.
        PuzzlesFinishedDialog.Close();

        // this opens the party screen.
        PartyScreen.Open();
    }

    /// <summary>
    /// this function opens the location screen
    /// </summary>
    public void OpenLocationScreen()
    {
        // this checks if the group is not empty.
        if(UserManager.instance.user.userGroupId != string.Empty)
        {
            // this makes any empty dictionairy
            var data = new Dictionary<string, string>();

            // this adds the user ID as the key.
            data.Add(

                // key 
                "userId",
                
                // value
                UserManager.instance.user.userId);

            // this adds the group ID as the key.
            data.Add(

                // key 
                "groupId",

                // value
                UserManager.instance.user.userGroupId);

            // this sends the GetLocations event to the server.
            SocketManager.instance.SendEvent(Events.GetLocations, data);

            // this send the GetBreakReasons event to the server.
            SocketManager.instance.SendEvent(Events.GetBreakReasons, data);

            // this opens the location screen.
            LocationScreen.Open();
        }
    }

    /// <summary>
    /// this function opens the participate screen
    /// </summary>
    public void OpenParticipateScreen()
    {
        // this creates a new empty dictionairy.
        var data = new Dictionary<string, string>();

        // this adds the group id to the dictionairy.
        data.Add(

                // key 
                "groupId",

                // value
                UserManager.instance.user.userGroupId);

        // this sends an event to the server to get the amount of players in your group.
        SocketManager.instance.SendEvent(Events.GetHostStats, data);

        // this opens the participate screen.
        ParticipateScreen.Open();
    }

    /// <summary>
    /// this function opens the schedule screen
    /// </summary>
    public void OpenSchedule()
    {
        // this opens the schedule screen.
        ScheduleScreen.Open();
    }

    /// <summary>
    /// this function opens the info screen.
    /// </summary>
    public void OpenInfo()
    {
        // this opens the info screen.
        InfoScreen.Open();
    }

    /// <summary>
    /// this function closes the Location screen.
    /// </summary>
    public void CloseLocationScreen()
    {
        // this closes the Location screen.
        LocationScreen.Close();
    }

    /// <summary>
    /// a function that opens the bussy dialog
    /// </summary>
    public void OpenBussyDialog()
    {
        // this sets the current dialog to the already running dialog.
        CurrentOpenDialog = AlreadyRunningDialog;

        // this opens the already running dialog.
        AlreadyRunningDialog.Open();
    }    
    
    /// <summary>
    /// a function that opens the instruction dialog
    /// </summary>
    public void OpenInstructionDialog()
    {
        // this sets the current dialog to the instruction dialog.
        CurrentOpenDialog = InstructionDialog;

        // this opens the instruction dialog.
        InstructionDialog.Open();
    }    
    
    /// <summary>
    /// a function that opens the correct answer dialog
    /// </summary>
    public void OpenCorrectAnswerDialog()
    {
        // this sets the current dialog to the correct answer dialog.
        CurrentOpenDialog = CorrectAnswerDialog;

        // this opens the correct answer dialog.
        CorrectAnswerDialog.Open();
    }

    /// <summary>
    /// a function that opens the timer expired dialog
    /// </summary>
    public void OpenTimerExpiredDialog()
    {
        // this sets the current dialog to the timer expired dialog.
        CurrentOpenDialog = TimerExpiredDialog;

        // this opens the timer expired dialog.
        TimerExpiredDialog.Open();
    }

    /// <summary>
    /// a function that opens the end game dialog
    /// </summary>
    public void OpenEndGameDialog()
    {
        // this sets the current dialog to the end game dialog.
        CurrentOpenDialog = EndGameDialog;

        // this will stop the timer sound.
        GameManager.instance.timer.StopTimer();

        // this opens the end game dialog.
        EndGameDialog.Open();
    }

    /// <summary>
    /// a function that opens the puzzels finished dialog.
    /// </summary>
    public void OpenPuzzlesFinishedDialog()
    {
        // this sets the current dialog to the puzzels finished dialog.
        CurrentOpenDialog = PuzzlesFinishedDialog;

        // this opens the puzzels finished dialog.
        PuzzlesFinishedDialog.Open();
    }

    /// <summary>
    /// this function opens the user info dialog.
    /// </summary>
    public void OpenUserInfoDialog()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = UserInfoDialog;

        // this opens the user info diaog.
        UserInfoDialog.Open();
    }

    /// <summary>
    /// this function opens the leave conformation dialog
    /// </summary>
    public void OpenLeaveConformationDialog()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = LeaveConformationDialog;

        // this opens the leave converfation dialog
        LeaveConformationDialog.Open();
    }

    /// <summary>
    /// this function opens the Game stopped dialog for players.
    /// </summary>
    public void OpenGameStoppedDialog()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = GameStoppedDialog;

        // this opens the game stopped dialog.
        GameStoppedDialog.Open();
    }

    /// <summary>
    /// this function opens the game stop conformation dialog for host.
    /// </summary>
    public void OpenGameStopConformationDialog()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = GameStopConformation;

        // this opens the game stop conformation dialog.
        GameStopConformation.Open();
    }

    /// <summary>
    /// this function opens the game leave conformation dialog for players.
    /// </summary>
    public void OpenGameLeaveConformation()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = GameLeaveConformation;

        // this opens the game leave conformation
        GameLeaveConformation.Open();
    }

    /// <summary>
    /// this function opens the server error dialog.
    /// </summary>
    public void OpenServerErrorDialog()
    {
        // this sets the current open dialog.
        CurrentOpenDialog = ServerErrorDialog;

        // this opens the server error dialog
        ServerErrorDialog.Open();

        // this sets the error dialog is open bool to true.
        ErrorDialogIsOpen = true;
    }

    /// <summary>
    /// this function opens the dialog of the alreadyrunningdialog.
    /// </summary>
    public void OpenAlreadyRunningDialog()
    {
        // this opens the already running dialog.
        AlreadyRunningDialog.Open();

        // this sets the current open dialog.
        CurrentOpenDialog = AlreadyRunningDialog;
    }

    /// <summary>
    /// this function clsoes the instruction dialog.
    /// </summary>
    public void CloseInstructionDialog()
    {
        // this closes the instruction dialog.
        InstructionDialog.Close();
    }    
    
    /// <summary>
    /// this function clsoes the correct answer dialog
    /// </summary>
    public void CloseCorrectAnswerDialog()
    {
        // this closes the correct answer dialog.
        CorrectAnswerDialog.Close();
    }

    /// <summary>
    /// this function closes the timer expired dialog
    /// </summary>
    public void CloseTimerExpiredDialog()
    {
        // this closes the timer expired dialog.
        TimerExpiredDialog.Close();
    }

    /// <summary>
    /// this function closes the end game dialog.
    /// </summary>
    public void CloseEndGameDialog()
    {
        // this closes the end game dialog
        EndGameDialog.Close();
    }

    /// <summary>
    /// this function closes the puzzels finished dialog
    /// </summary>
    public void ClosePuzzlesFinishedDialog()
    {
        // this closes the puzzels finished dialog.
        PuzzlesFinishedDialog.Close();
    }

    /// <summary>
    /// this function closes the user info dialog.
    /// </summary>
    public void CloseUserInfoDialog()
    {
        // this closes the user info dialog.
        UserInfoDialog.Close();
    }

    /// <summary>
    /// this function closes the already running dialog and opens the main.
    /// </summary>
    public void CloseAlreadyRunningDialog()
    {
        // this closes the already running dialog.
        AlreadyRunningDialog.Close();

        // this will open the main screen.
        MainScreen.Open();
    }

    /// <summary>
    /// this function closes the leave conformation dialog.
    /// </summary>
    public void CloseLeaveConformationDialog()
    {
        // this closes the leave conformation dialog.
        LeaveConformationDialog.Close();
    }

    /// <summary>
    /// this function closes the game stopped dialog.
    /// </summary>
    public void CloseGameStoppedDialog()
    {
        // this closes the game stopped dialog.
        GameStoppedDialog.Close();
    }

    /// <summary>
    /// this function closes the game stop conformation dialog.
    /// </summary>
    public void CloseGameStopConformation()
    {
        // this closes the game stop conformation dialog
        GameStopConformation.Close();
    }

    /// <summary>
    /// this function closes the game left conformation dialog.
    /// </summary>
    public void CloseGameLeaveConformation()
    {
        // this closes the game left conformation dialog.
        GameLeaveConformation.Close();
    }

    /// <summary>
    /// this function closes the server error dialog
    /// </summary>
    public void CloseServerErrorDialog()
    {
        // this closes the serve error dialog.
        ServerErrorDialog.Close();

        // this sets the error dialog is open boo to false.
        ErrorDialogIsOpen = false;

        // this will close the game.
        Application.Quit();
    }

    /// <summary>
    /// this function closes the current open dialog.
    /// </summary>
    public void CloseCurrentOpenDialog()
    {
        // this does nothing when no dialog is open any more, so its button isn't pressed again.
        if (CurrentOpenDialog == null || !CurrentOpenDialog.IsOpen)
            return;

        // this closes the current open dialog.
        CurrentOpenDialog.Close();

        // this gets the button invoker of the current dialog.
        var buttonInvoker = CurrentOpenDialog.GetComponent<BtnInvoker>();

        // this will press the button that was pressed to close it.
        buttonInvoker.BtnToInvoke.onClick.Invoke();
    }

    /// <summary>
    /// this function opens the splash.
    /// </summary>
    public void OpenSplash()
    {
        // this opens the splash.
        Splash.Open();
    }

    /// <summary>
    /// this function opens after the slpash.
    /// </summary>
    public void OpenAfterSplash()
    {
        // this checks if there is no local user id.
        if(UserManager.instance.user.userId == string.Empty)
        {
            // this checks if this is the first time the user uses the game.
            if (UserManager.instance.user.firstUse)
            {
                // this resets the tutoriala
                TutorialManager.instance.ResetTutorial();

                // this sets the first use to false.
                UserManager.instance.user.SetFirstUse(false);
            }
            else
            {
                // this opens the username screen.
                OpenUsername();
            }
        }
        // this checks if the user group id IS empty so we need to open the setGroup screen.
        else if(UserManager.instance.user.userGroupId == string.Empty)
        {
            // this opens the group screen.
            OpenGroup();
        }

        // otherwise this will open the main screen.
        else
        {
            // this opens the main screen.
            OpenMain();
        }
    }
}
