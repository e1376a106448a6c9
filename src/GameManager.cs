/*
 * Drives the lobby and game-flow screens of a group game client. It turns button clicks and
 * input-field focus into choices, packs the user and group ids into string dictionaries, and sends
 * them as events through SocketManager. It then updates the lobby rows and labels when other code
 * calls its public setters. Location and reason choices are held in chosenLocation and
 * chosenReason, and both the preset buttons and the free-text fields write to them. The host lobby
 * maps each user name to a row object in joinedUsers, and readyPlayers and totalPlayers feed the
 * ready counter. CanCreateLobby and HandleClickLocationDialog reset this state before a new lobby
 * is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other managers can reach this component only after it has awoken; a second
    /// GameManager would overwrite it.
    /// </summary>
    public static GameManager instance;

    [Header("User info Dialog")]
    public Text UserNameText;
    public Text UserGroupText;

    [Header("Location Screen")]
    public List<Button> LocationButtons;

    /// <summary>
    /// Empty means no preset button is selected, and HandleClickLocationDialog then falls back to
    /// the text in LocationField.
    /// </summary>
    private string chosenLocation = string.Empty;
    public Button StartButton;
    public InputField LocationField;
    /// <summary>
    /// Holds the focus state from the previous frame, so Update reacts only on the frame where
    /// focus begins or ends.
    /// </summary>
    private bool locationFocussed;
    public Sprite Selected;
    public Sprite UnSelected;

    [Header("Lobby Screen Client")]
    public GameObject ClientLobby;
    public Button ReadyButton;
    public List<Text> Host = new List<Text>();
    public Text Location;
    /// <summary>
    /// Starts at 1 because the host counts as ready; UpdateLobbyInfo adds one for each row that
    /// newly becomes ready.
    /// </summary>
    private int readyPlayers = 1;

    [Header("Lobby Screen Host")]
    public GameObject HostLobby;

    public GameObject ReasonOptions;
    public GameObject ReasonBottom;
    public GameObject NormalBottom;
    public GameObject Normal;
    public GameObject GameStartButton;
    public GameObject PlayersParent;
    public GameObject HostPlayer;
    public GameObject PrefabPlayer;
    public Sprite ReadySprite;
    public Color ReadyTextColor;
    public Font ReadyFont;
    public Text PlayersReady;
    /// <summary>
    /// Set from joinedUsers.Count, which includes the host's own row.
    /// </summary>
    private int totalPlayers;

    private bool hasSendReason;

    /// <summary>
    /// Holds only rows instantiated from PrefabPlayer, so ClearLobbyList can destroy them; the
    /// HostPlayer row is never added here.
    /// </summary>
    List<GameObject> lobbyPlayersList = new List<GameObject>();

    [Header("Notification")]
    public bool sendNotification = true;

    public List<Button> ReasonButtons = new List<Button>();
    public InputField ReasonField;

    private string chosenReason = string.Empty;
    private bool reasonFocussed;

    [HideInInspector]
    public bool isCreatingLobby;

    /// <summary>
    /// Keyed by user name, so SetLobbyInfo never builds a second row for a name it already shows,
    /// and UpdateLobbyInfo can find the row to mark ready.
    /// </summary>
    private Dictionary<string, GameObject> joinedUsers = new Dictionary<string, GameObject>();

    [Header("Game Screen")]
    public GameTimer timer;

    [Header("Debug menu")]
    public GameObject DebugButtons;

    private bool debugShowing;
    /// <summary>
    /// ResetTapCountDebug zeroes this every two seconds, so the three taps HandleClickDebug needs
    /// must fall inside one such window.
    /// </summary>
    private int tapCount;

    [Header("Group info")]
    public int GroupPlayerAmount = 0;

    /// <summary>
    /// Counts ready clients for DelayShowClient and decides how many ready images it shows; it is
    /// reset to zero when a location is clicked or a lobby is created.
    /// </summary>
    private int readycount = 0;

    [Header("URL")]
    public string WebsiteURL;

    private void Awake()
    {
        instance = this;
        // Turns off multi-touch for the whole app, so only one touch is handled at a time.
        Input.multiTouchEnabled = false;
    }

    private void Start()
    {
        // Keeps the device screen from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnEnable()
    {
        // Both coroutines start again each time the component is enabled; the tap-reset loop never
        // ends on its own.
        StartCoroutine(DelayGameStateRequest());
        StartCoroutine(ResetTapCountDebug());
    }

    private void Update()
    {
        // ReasonField below is used without this check, so it must always be assigned.
        if (LocationField != null)
        {
            // When focus begins, typed text replaces any button choice: chosenLocation is cleared,
            // every location button is drawn unselected, and Start is enabled.
            if (LocationField.isFocused && !locationFocussed)
            {
                chosenLocation = string.Empty;
                locationFocussed = true;
                Debug.Log("focussed!");
                for (int i = 0; i < LocationButtons.Count; i++)
                {
                    LocationButtons[i].GetComponent<Image>().sprite = UnSelected;
                }

                StartButton.interactable = true;
            }
            else if (!LocationField.isFocused && locationFocussed)
            {
                locationFocussed = false;
                Debug.Log("end focus!");

                // When focus is lost, Start stays enabled only if something was typed; an empty
                // field disables it.
                if (LocationField.text.Equals(string.Empty))
                {
                    StartButton.interactable = false;
                }
                else
                {
                    StartButton.interactable = true;
                }
            }
        }

        // Same focus pattern as for the location: starting to type clears the chosen reason button
        // and draws every reason button unselected.
        if (ReasonField.isFocused && !reasonFocussed)
        {
            chosenReason = string.Empty;
            reasonFocussed = true;
            for (int i = 0; i < ReasonButtons.Count; i++)
            {
                ReasonButtons[i].GetComponent<Image>().sprite = UnSelected;
            }
        }
        else if (!ReasonField.isFocused && reasonFocussed)
        {
            reasonFocussed = false;
            // The typed reason becomes the choice, so HandleClickSendReason sends it.
            chosenReason = ReasonField.text;
        }
    }

    private System.Collections.IEnumerator DelayGameStateRequest()
    {
        // Waits one frame at a time until the socket reports a connection.
        while (!SocketManager.instance.hasConnected)
        {
            yield return null;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("groupId", UserManager.instance.user.userGroupId);

        // Requests the game state only for a user who belongs to a group.
        if (UserManager.instance.user.userGroupId != string.Empty && SocketManager.instance.hasConnected)
        {
            SocketManager.instance.SendEvent(Events.GetGameState, data);
        }
    }

    /// <summary>
    /// Handles the user at index i unless that user is the host. A ready user raises readycount,
    /// and then the first readycount images are shown. The name goes into clients at i - 1, so the
    /// host is expected at index 0. The wait runs after this work, so delay only holds back the end
    /// of the coroutine.
    /// </summary>
    private System.Collections.IEnumerator DelayShowClient(float delay, int i, string host, List<string> usernames, List<Text> clients, List<Image> clientsImages, JSONObject users)
    {
        string name = users[i].GetField("userName").ToString();
        bool ready = bool.Parse(users[i].GetField("inLobby").ToString());
        // ToString on a JSON string field keeps its quotes, so they are stripped here.
        name = name.Replace("\"", string.Empty);

        if (!name.Equals(host))
        {
            if (ready)
            {
                readycount++;
            }

            for (int a = 0; a < readycount; a++)
            {
                clientsImages[a].gameObject.SetActive(true);
            }

            usernames.Add(name);
            clients[i - 1].text = name;
        }

        yield return new WaitForSeconds(delay);
    }

    public void HandleClickDebugNotification()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userName", UserManager.instance.user.userName);
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.JoinLobby, data);
    }

    /// <summary>
    /// Only triggers a single poll of the server; no lobby state is changed here.
    /// </summary>
    public void HandleClickCreateLobby()
    {
        Debug.Log("polling once");
        SocketManager.instance.PollServerOnce();
    }

    /// <summary>
    /// Marks that a lobby is being created, then asks for the game state of this user and group.
    /// </summary>
    public void HasConnection()
    {
        Debug.Log("has connection");
        isCreatingLobby = true;

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("groupId", UserManager.instance.user.userGroupId);

        SocketManager.instance.SendEvent(Events.GetGameState, data);
    }

    public void CanCreateLobby()
    {
        ScreenManager.instance.OpenLocationScreen();

        // Resets the lobby to one ready player (the host) and no counted players before a new
        // location is chosen.
        readyPlayers = 1;
        totalPlayers = 0;
        hasSendReason = false;
    }

    /// <summary>
    /// Clears the previous lobby view, then sends CreateLobby with the preset location or, if none
    /// is selected, the typed text. For example, with no button selected and "Park" typed, the
    /// location sent is "Park" and the field is emptied.
    /// </summary>
    public void HandleClickLocationDialog()
    {
        readycount = 0;
        // Shows 1 / 1 before anyone joins; SetLobbyInfo rewrites the text once other players
        // appear.
        PlayersReady.text = 1 + " / " + 1 + " members are ready";
        joinedUsers = new Dictionary<string, GameObject>();
        ClearLobbyList();

        for (int i = 0; i < LocationButtons.Count; i++)
        {
            LocationButtons[i].GetComponentInChildren<Image>().sprite = UnSelected;
        }

        if (chosenLocation.Equals(string.Empty))
        {
            chosenLocation = LocationField.text;
            LocationField.text = string.Empty;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("sendNotification", sendNotification.ToString());
        data.Add("location", chosenLocation);
        data.Add("userName", UserManager.instance.user.userName);
        data.Add("groupId", UserManager.instance.user.userGroupId);

        UserManager.instance.user.SetHost(true);
        UserManager.instance.user.SetLocation(chosenLocation);
        // The host's start button is shown before the lobby is created, so it is already visible
        // in the host lobby.
        GameStartButton.SetActive(true);
        SocketManager.instance.SendEvent(Events.CreateLobby, data);

        // The buttons were all unselected above, so the choice goes with them.
        chosenLocation = string.Empty;

        ScreenManager.instance.CloseLocationScreen();
    }

    /// <summary>
    /// Runs after the confirmation that LeaveGame opens. The host sends StopGame and the others
    /// send LeaveGame; each closes its own dialog and returns to the main screen.
    /// </summary>
    public void StopGame()
    {
        if (UserManager.instance.user.host)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("userId", UserManager.instance.user.userId);
            data.Add("groupId", UserManager.instance.user.userGroupId);
            SocketManager.instance.SendEvent(Events.StopGame, data);
            ScreenManager.instance.CloseGameStopConformation();
            ScreenManager.instance.OpenMain();
        }

        else
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("userId", UserManager.instance.user.userId);
            data.Add("groupId", UserManager.instance.user.userGroupId);
            SocketManager.instance.SendEvent(Events.LeaveGame, data);
            ScreenManager.instance.CloseGameLeaveConformation();
            ScreenManager.instance.OpenMain();
        }
    }

    /// <summary>
    /// Only opens the confirmation that fits the user's role; StopGame does the sending.
    /// </summary>
    public void LeaveGame()
    {
        if (UserManager.instance.user.host)
        {
            ScreenManager.instance.OpenGameStopConformationDialog();
        }
        else
        {
            ScreenManager.instance.OpenGameLeaveConformation();
        }
    }

    /// <summary>
    /// Toggles the choice: a second click on the selected button clears it and disables Start, and
    /// any other button becomes the choice. The other buttons are redrawn unselected by matching
    /// their label text.
    /// </summary>
    public void HandleClickLocationButton(Button button)
    {
        readycount = 0;
        string buttonText = button.GetComponentInChildren<Text>().text;
        if (chosenLocation.Equals(buttonText))
        {
            chosenLocation = string.Empty;
            button.GetComponentInChildren<Image>().sprite = UnSelected;
            StartButton.interactable = false;
        }
        else
        {
            chosenLocation = buttonText;
            button.GetComponentInChildren<Image>().sprite = Selected;
            StartButton.interactable = true;
        }

        for (int i = 0; i < LocationButtons.Count; i++)
        {
            if (!LocationButtons[i].GetComponentInChildren<Text>().text.Equals(buttonText))
            {
                LocationButtons[i].GetComponentInChildren<Image>().sprite = UnSelected;
            }
        }
    }

    /// <summary>
    /// In both branches the reason panel is swapped back for the normal panel. SaveReason is sent
    /// only when a reason is chosen, either from a button or from the typed text that Update stores
    /// on losing focus.
    /// </summary>
    public void HandleClickSendReason()
    {
        if (chosenReason.Equals(string.Empty))
        {
            ReasonOptions.SetActive(false);
            ReasonBottom.SetActive(false);
            Normal.SetActive(true);
            NormalBottom.SetActive(true);
        }
        else
        {
            Debug.Log("need to safe reason: " + chosenReason);
            ReasonOptions.SetActive(false);
            ReasonBottom.SetActive(false);
            Normal.SetActive(true);
            NormalBottom.SetActive(true);

            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("reason", chosenReason);
            // The "host" key carries the user's id, not a name.
            data.Add("host", UserManager.instance.user.userId);
            SocketManager.instance.SendEvent(Events.SaveReason, data);
        }
    }

    /// <summary>
    /// Same toggle as the location buttons, but no start button depends on it.
    /// </summary>
    public void HandleClickReasonButton(Button button)
    {
        string buttonText = button.GetComponentInChildren<Text>().text;
        if (chosenReason.Equals(buttonText))
        {
            chosenReason = string.Empty;
            button.GetComponent<Image>().sprite = UnSelected;
        }
        else
        {
            chosenReason = buttonText;
            button.GetComponent<Image>().sprite = Selected;
        }

        for (int i = 0; i < ReasonButtons.Count; i++)
        {
            if (!ReasonButtons[i].GetComponentInChildren<Text>().text.Equals(buttonText))
            {
                ReasonButtons[i].GetComponent<Image>().sprite = UnSelected;
            }
        }
    }

    public void HandleClickReadyPlayer()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("userName", UserManager.instance.user.userName);
        data.Add("groupId", UserManager.instance.user.userGroupId);
        data.Add("hostName", UserManager.instance.user.hostname);
        SocketManager.instance.SendEvent(Events.ReadyPlayer, data);
        // Disabled so that the ready event goes out once; HandleClickParticipate enables it again.
        ReadyButton.interactable = false;
    }

    public void HandleClickStartGame()
    {
        // The puzzle data is copied before StartGame is sent.
        PuzzleDataManager.instance.CreateCopy();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.StartGame, data);
    }

    public void HandleClickContinueBreak()
    {
        ScreenManager.instance.CloseEndGameDialog();

        // The timer is reset only when the current puzzle has one; ExtendGame is sent in either
        // case.
        if (PuzzleDataManager.instance.CurrentPuzzle.HasTimer)
        {
            instance.timer.ResetTimer();
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.ExtendGame, data);
    }

    public void HandleClickEndBreak()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.EndBreak, data);
    }

    public void HandleClickOpenUserInfo()
    {
        UserNameText.text = UserManager.instance.user.userName;
        UserGroupText.text = UserManager.instance.user.userGroupName;

        ScreenManager.instance.OpenUserInfoDialog();
    }

    public void HandleClickParticipate()
    {
        ReadyButton.interactable = true;

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userName", UserManager.instance.user.userName);
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.JoinLobby, data);

        UserManager.instance.user.SetReady(true);
    }

    public void HandleClickLeaveLobby()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", UserManager.instance.user.userId);
        data.Add("groupId", UserManager.instance.user.userGroupId);
        SocketManager.instance.SendEvent(Events.LeaveLobby, data);
        ScreenManager.instance.OpenMain();
    }

    public void SetTimer(string startTime, int duration)
    {
        timer.StartTimer();
    }

    public void SetParticipateInfo(string host)
    {
        foreach (Text text in Host)
        {
            text.text = host;
        }
    }

    /// <summary>
    /// Strips JSON quotes from host, location and each user name, then shows the view for the local
    /// role. The host view adds its own row once and one row for each new name. The client view
    /// shows the host name and the location in single quotes.
    /// </summary>
    public void SetLobbyInfo(string host, string location, JSONObject users)
    {
        Debug.Log("setting lobby info");
        host = host.Replace("\"", string.Empty);
        location = location.Replace("\"", string.Empty);

        List<string> usernames = new List<string>();

        for (int i = 0; i < users.Count; i++)
        {
            string username = users[i].GetField("userName").ToString();
            username = username.Replace("\"", string.Empty);
            usernames.Add(username);
        }

        if (UserManager.instance.user.host)
        {
            Debug.Log("is host");
            HostLobby.SetActive(true);
            ClientLobby.SetActive(false);

            HostPlayer.GetComponentInChildren<Text>().text = UserManager.instance.user.userName;
            // The ContainsKey checks keep repeated lobby updates from adding the same player
            // twice.
            if (!joinedUsers.ContainsKey(UserManager.instance.user.userName))
            {
                joinedUsers.Add(UserManager.instance.user.userName, HostPlayer);
            }

            foreach (string username in usernames)
            {
                if (!joinedUsers.ContainsKey(username))
                {
                    GameObject playerRow = Instantiate(PrefabPlayer, PlayersParent.transform);
                    lobbyPlayersList.Add(playerRow);
                    playerRow.GetComponentInChildren<Text>().text = "Wachten op " + username;
                    joinedUsers.Add(username, playerRow);
                    float height = playerRow.GetComponent<RectTransform>().rect.height + 30f;

                    int rowCount = PlayersParent.transform.childCount;
                    // The height counts every child of PlayersParent. For example, a row 70 high
                    // gives 100 per row, and three children make the list 300 high.
                    PlayersParent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height * rowCount);

                    // Includes the host, matching readyPlayers, which starts at 1 for the host.
                    totalPlayers = joinedUsers.Count;
                    PlayersReady.text = readyPlayers + " / " + totalPlayers + " spelers zijn klaar";
                }
            }
        }
        else
        {
            Debug.Log("is no host");
            foreach (Text text in Host)
            {
                text.text = host;
            }

            Location.text = "'" + location + "'";

            ClientLobby.SetActive(true);
            HostLobby.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys the instantiated rows; the HostPlayer row is kept for the next lobby.
    /// </summary>
    public void ClearLobbyList()
    {
        foreach (GameObject gameObject in lobbyPlayersList)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The username must already be a key in joinedUsers, or the dictionary indexer throws
    /// KeyNotFoundException. The row is restyled as ready and its label becomes the bare name.
    /// </summary>
    public void UpdateLobbyInfo(string username)
    {
        GameObject gameObject = joinedUsers[username];
        // A repeated ready event for the same user finds the row ready already and is not counted.
        bool wasReady = gameObject.GetComponentInChildren<Image>().sprite == ReadySprite;

        gameObject.GetComponentInChildren<Image>().sprite = ReadySprite;
        gameObject.GetComponentInChildren<Text>().color = ReadyTextColor;
        gameObject.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        gameObject.GetComponentInChildren<Text>().text = username;
        gameObject.GetComponentInChildren<Text>().font = ReadyFont;

        if (!wasReady)
            readyPlayers++;
        PlayersReady.text = readyPlayers + " / " + totalPlayers + " spelers zijn klaar";
    }

    /// <summary>
    /// The locations array must have at least LocationButtons.Count entries; any extra entries are
    /// ignored.
    /// </summary>
    public void SetLocationButtons(string[] locations)
    {
        for (int i = 0; i < LocationButtons.Count; i++)
        {
            Debug.Log("set button");
            LocationButtons[i].GetComponentInChildren<Text>().text = locations[i];
        }
    }

    /// <summary>
    /// The loop runs over reasons, so ReasonButtons must hold at least that many buttons.
    /// </summary>
    public void SetReasonButtons(List<string> reasons)
    {
        for (int i = 0; i < reasons.Count; i++)
        {
            ReasonButtons[i].GetComponentInChildren<Text>().text = reasons[i];
        }
    }

    public void FinishedPuzzles()
    {
        ScreenManager.instance.OpenPuzzlesFinishedDialog();
    }

    /// <summary>
    /// Zeroes tapCount every two seconds for as long as the coroutine runs.
    /// </summary>
    private System.Collections.IEnumerator ResetTapCountDebug()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            tapCount = 0;
        }
    }

    /// <summary>
    /// A third tap inside a reset window toggles the debug buttons, and the count restarts after
    /// each toggle.
    /// </summary>
    public void HandleClickDebug()
    {
        tapCount++;
        if (tapCount >= 3 && !debugShowing)
        {
            tapCount = 0;
            debugShowing = true;
            DebugButtons.SetActive(true);
        }
        else if (tapCount >= 3 && debugShowing)
        {
            tapCount = 0;
            debugShowing = false;
            DebugButtons.SetActive(false);
        }
    }

    public void OpenWebsiteURL()
    {
        Application.OpenURL(WebsiteURL);
    }
}
