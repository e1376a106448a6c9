using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// this builds the app's two scenes in code, the way Unity would load them from the scene files.
/// </summary>
public static class HostScenes
{
    // this is the address of the game and content server.
    public static string ServerUrl;

    // this is the canvas root of the main scene.
    public static GameObject Root;

    // these are the screens of the main scene by name.
    public static Dictionary<string, ScreenBase> Screens = new Dictionary<string, ScreenBase>();

    /// <summary>
    /// this lets SceneManager.LoadScene build the scenes.
    /// </summary>
    public static void Install(string serverUrl)
    {
        ServerUrl = serverUrl.TrimEnd('/');
        StubEngine.SceneBuilder = index =>
        {
            if (index == 0)
                BuildLoadScene();
            else
                BuildMainScene();
        };
    }

    /// <summary>
    /// this builds scene 0: the load screen that downloads the content and then opens scene 1.
    /// </summary>
    public static void BuildLoadScene()
    {
        GameObject loader = new GameObject("LoadScreen");
        loader.SetActive(false);
        ContentManager content = loader.AddComponent<ContentManager>();
        content.url = ServerUrl + "/";
        content.openSceneOnComplete = true;
        content.sceneToOpenOnComplete = 1;
        loader.AddComponent<LoadScreen>().contentManager = content;
        loader.SetActive(true);
    }

    /// <summary>
    /// this builds scene 1: the screens, the managers and the app's other scripts, every field filled.
    /// </summary>
    public static void BuildMainScene()
    {
        Screens.Clear();

        // this is the canvas root with the screen control.
        Root = new GameObject("Canvas");
        Root.SetActive(false);
        Root.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        Root.AddComponent<ScreenSwitchControl>();
        Root.AddComponent<ScreenOpenOnStart>();

        // the singletons come first, as the script execution order puts them.
        GameObject managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<UserManager>();
        managers.AddComponent<SocketManager>().url = ServerUrl;
        ScreenManager screens = managers.AddComponent<ScreenManager>();

        // this makes a screen for each screen and dialog of the ScreenManager; dialogs are on layer 1.
        foreach (FieldInfo field in typeof(ScreenManager).GetFields())
        {
            if (field.FieldType == typeof(ScreenBase))
                field.SetValue(screens, AddScreen(field.Name, field.Name.Contains("Dialog") || field.Name.Contains("Conformation") ? 1 : 0));
        }
        managers.AddComponent<PuzzleDataManager>();
        PuzzleManager puzzles = managers.AddComponent<PuzzleManager>();
        TutorialManager tutorial = managers.AddComponent<TutorialManager>();
        for (int i = 1; i <= 3; i++)
            tutorial.TutorialScreens.Add(AddScreen("Tutorial" + i, 0));
        GameManager game = managers.AddComponent<GameManager>();
        managers.AddComponent<OneSignaleManager>();
        managers.AddComponent<FrameRateLimiter>();
        managers.AddComponent<Screenshotter>();
        Root.AddComponent<ScreenSwiper>();

        // this is the game timer, shared by the game and the puzzle.
        GameObject puzzleScreen = Screens["PuzzelScreen"].gameObject;
        GameTimer timer = Child(puzzleScreen, "Timer").AddComponent<GameTimer>();
        timer.txtTimer = AddText(timer.gameObject, "TimerText");
        game.timer = timer;
        puzzles.Timer = timer;

        // the user info dialog.
        game.UserNameText = AddText(Screens["UserInfoDialog"].gameObject, "UserName");
        game.UserGroupText = AddText(Screens["UserInfoDialog"].gameObject, "UserGroup");

        // the location screen.
        GameObject location = Screens["LocationScreen"].gameObject;
        game.Selected = new Sprite { name = "Selected" };
        game.UnSelected = new Sprite { name = "UnSelected" };
        for (int i = 0; i < 4; i++)
            game.LocationButtons.Add(AddButton(location, "Location" + i));
        game.StartButton = AddButton(location, "StartButton");
        game.LocationField = AddInput(location, "LocationField");
        location.AddComponent<ClearOnEnable>().InputFieldToClear = game.LocationField;
        KeyboardUIMover keyboard = location.AddComponent<KeyboardUIMover>();
        keyboard.FocusInput = game.LocationField;
        keyboard.RectToMove = Child(location, "Panel").AddComponent<RectTransform>();
        keyboard.RectToMove.sizeDelta = new Vector2(Screen.width, Screen.height);
        keyboard.canvas = Root.GetComponent<RectTransform>();
        keyboard.Background = Child(location, "Background", false).AddComponent<Image>().gameObject;
        keyboard.Fade = Child(location, "Fade", false).AddComponent<Image>().gameObject;

        // the member's lobby.
        GameObject lobby = Screens["LobbyScreen"].gameObject;
        game.ClientLobby = Child(lobby, "ClientLobby");
        game.ReadyButton = AddButton(game.ClientLobby, "ReadyButton");
        game.Host.Add(AddText(game.ClientLobby, "Host"));
        game.Host.Add(AddText(Screens["ParticipateScreen"].gameObject, "Host"));
        game.Location = AddText(game.ClientLobby, "Location");

        // the host's lobby.
        game.HostLobby = Child(lobby, "HostLobby");
        game.Normal = Child(game.HostLobby, "Normal");
        game.NormalBottom = Child(game.HostLobby, "NormalBottom");
        game.ReasonOptions = Child(game.HostLobby, "ReasonOptions", false);
        game.ReasonBottom = Child(game.HostLobby, "ReasonBottom", false);
        for (int i = 0; i < 4; i++)
            game.ReasonButtons.Add(AddButton(game.ReasonOptions, "Reason" + i));
        game.ReasonField = AddInput(game.ReasonOptions, "ReasonField");
        game.GameStartButton = AddButton(game.NormalBottom, "GameStartButton").gameObject;
        game.PlayersParent = Child(game.Normal, "Players");
        game.PlayersParent.AddComponent<RectTransform>();
        game.HostPlayer = AddButton(game.PlayersParent, "HostPlayer").gameObject;
        GameObject prefabs = Child(Root, "Prefabs", false);
        game.PrefabPlayer = AddButton(prefabs, "PrefabPlayer").gameObject;
        game.PrefabPlayer.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 70);
        game.ReadySprite = new Sprite { name = "Ready" };
        game.ReadyTextColor = Color.white;
        game.ReadyFont = new Font { name = "ReadyFont" };
        game.PlayersReady = AddText(game.Normal, "PlayersReady");

        // the debug buttons and the website.
        game.DebugButtons = Child(Screens["MainScreen"].gameObject, "DebugButtons", false);
        AddButton(game.DebugButtons, "DebugJoin");
        game.WebsiteURL = "https://www.example.com/";

        // the puzzle screen.
        puzzles.PuzzleTitle = AddText(puzzleScreen, "PuzzleTitle");
        puzzles.PuzzleSubTitle = AddText(puzzleScreen, "PuzzleSubTitle");
        puzzles.PuzzleImage = AddImage(puzzleScreen, "PuzzleImage");
        puzzles.PuzzleImageSmall = AddImage(puzzleScreen, "PuzzleImageSmall");
        puzzles.PuzzleText = AddText(puzzleScreen, "PuzzleText");
        puzzles.PuzzleTextSmall = AddText(puzzleScreen, "PuzzleTextSmall");
        puzzles.PuzzlePieceText = AddText(puzzleScreen, "PuzzlePieceText");
        puzzles.Footer = Child(puzzleScreen, "Footer");
        puzzles.AttentionAnim = puzzles.Footer.AddComponent<DOTweenAnimation>();
        puzzles.AttentionAnim.id = "0";
        puzzles.AnswerField = AddInput(puzzles.Footer, "AnswerField");
        puzzles.WrongGlow = AddImage(puzzles.Footer, "WrongGlow").gameObject.AddComponent<DOTweenAnimation>();
        puzzles.Ready = AddButton(puzzleScreen, "Ready");
        puzzles.TimerBubble = AddImage(puzzleScreen, "TimerBubble");
        puzzles.TimerExpiredText = AddText(Screens["TimerExpiredDialog"].gameObject, "TimerExpiredText");
        puzzles.AnswerDialogText = AddText(Screens["CorrectAnswerDialog"].gameObject, "AnswerText");
        puzzles.InstructionText = AddText(Screens["InstructionDialog"].gameObject, "InstructionText");

        // the info screen with its web view.
        GameObject info = Screens["InfoScreen"].gameObject;
        SampleWebView webView = info.AddComponent<SampleWebView>();
        webView.Url = "https://www.example.com/info";
        webView.Panel = Child(info, "WebPanel").AddComponent<RectTransform>();
        webView.Panel.sizeDelta = new Vector2(Screen.width, Screen.height - 400);
        webView.Panel.position = new Vector3(Screen.width / 2, Screen.height / 2);
        webView.DebugText = AddText(info, "DebugText");
        info.AddComponent<EnableWebView>().WebView = webView;

        // the group screen and its drop down.
        GameObject group = Screens["SetGroupScreen"].gameObject;
        group.AddComponent<GroupDisplayScreen>();
        GameObject dropDown = Child(group, "DropDown");
        DropDownManager dropDownManager = dropDown.AddComponent<DropDownManager>();
        AddText(dropDown, "Label");
        dropDownManager.DropDownArrow = AddImage(dropDown, "Arrow").gameObject;
        dropDownManager.DropDownBox = AddImage(dropDown, "Box");
        dropDownManager.OpenSprite = new Sprite { name = "Open" };
        dropDownManager.ClosedSprite = new Sprite { name = "Closed" };

        // the error catcher writes to a text on the main screen.
        managers.AddComponent<ErrorCatcher>().DebugText = AddText(Screens["MainScreen"].gameObject, "ErrorText");

        // every dialog has the button that closing it presses: the dialog's close function.
        foreach (KeyValuePair<string, ScreenBase> dialog in Screens)
        {
            MethodInfo close = typeof(ScreenManager).GetMethod("Close" + dialog.Key);
            if (dialog.Value.Layer == 1 && close != null)
            {
                Button button = AddButton(dialog.Value.gameObject, "CloseButton");
                button.onClick.AddListener(() => close.Invoke(ScreenManager.instance, null));
                dialog.Value.gameObject.AddComponent<BtnInvoker>().BtnToInvoke = button;
            }
        }

        // this wakes the managers first, then the screens.
        managers.SetActive(true);
        Root.SetActive(true);
    }

    /// <summary>
    /// this makes a screen under the root; it hides itself when it wakes.
    /// </summary>
    static ScreenBase AddScreen(string name, int layer)
    {
        ScreenBase screen = Child(Root, name).AddComponent<ScreenBase>();
        screen.Layer = layer;
        Screens[name] = screen;
        return screen;
    }

    /// <summary>
    /// this makes a child object.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    static Text AddText(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    static Image AddImage(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Image>();
    }

    /// <summary>
    /// this makes a button with an image and a child text, as the scene holds them.
    /// </summary>
    static Button AddButton(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        button.AddComponent<RectTransform>();
        button.AddComponent<Image>();
        AddText(button, "Text").text = name;
        return button.AddComponent<Button>();
    }

    static InputField AddInput(GameObject parent, string name)
    {
        GameObject input = Child(parent, name);
        AddText(input, "Text");
        return input.AddComponent<InputField>();
    }
}
