using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// this does Unity's part for the app: it loads scene 0, runs the frames and carries out the typed commands.
/// </summary>
public class HostSession
{
    // this is the game time of one frame.
    public const float FrameStep = 0.05f;

    // this is the real time a frame takes, so the server's replies arrive between frames.
    public int FrameSleepMs = 10;

    // this is true once the app asked to quit.
    public bool QuitRequested { get; private set; }

    private readonly TextWriter output;
    private int reportedUrls;
    private int reportedScreenshots;

    /// <summary>
    /// this points the app at the server and the data folder and loads scene 0.
    /// </summary>
    public HostSession(string serverUrl, string dataFolder, TextWriter output)
    {
        this.output = output;
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        Application.dataPath = FindSourceFolder();
        Application.OpenedURLs.Clear();
        ScreenCapture.SavedPaths.Clear();
        Application.QuitRequested = false;
        HostScenes.Install(serverUrl);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// this finds src/, the folder that holds the scripts and their Resources.
    /// </summary>
    public static string FindSourceFolder()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
            {
                if (Directory.Exists(Path.Combine(folder.FullName, "src", "Resources")))
                    return Path.Combine(folder.FullName, "src");
            }
        }
        throw new DirectoryNotFoundException("src/Resources not found");
    }

    /// <summary>
    /// this runs one frame and prints what the app asked of the device.
    /// </summary>
    public void Frame()
    {
        StubEngine.RunFrame(FrameStep);
        while (reportedUrls < Application.OpenedURLs.Count)
            output.WriteLine("Application.OpenURL " + Application.OpenedURLs[reportedUrls++]);
        while (reportedScreenshots < ScreenCapture.SavedPaths.Count)
            output.WriteLine("ScreenCapture.CaptureScreenshot " + ScreenCapture.SavedPaths[reportedScreenshots++]);
        if (Application.QuitRequested && !QuitRequested)
        {
            QuitRequested = true;
            output.WriteLine("Application.Quit");
        }
        if (FrameSleepMs > 0)
            Thread.Sleep(FrameSleepMs);
    }

    /// <summary>
    /// this runs frames for the given game time.
    /// </summary>
    public void Wait(float seconds)
    {
        for (float time = 0; time < seconds && !QuitRequested; time += FrameStep)
            Frame();
    }

    /// <summary>
    /// this carries out one command line; it returns false when the session ends.
    /// </summary>
    public bool Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        switch (parts[0])
        {
            case "call":
                Call(parts[1], parts.Length > 2 ? parts[2] : null);
                Frame();
                break;
            case "type":
                InputField field = (InputField)Resolve(parts[1]);
                field.ActivateInputField();
                Frame();
                field.text = parts.Length > 2 ? parts[2] : string.Empty;
                Frame();
                field.DeactivateInputField();
                Frame();
                break;
            case "wait":
                Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "notify":
                OneSignal.OpenNotification(new Dictionary<string, object> { { "openScreen", parts[1] } });
                Frame();
                break;
            case "show":
                Show();
                break;
            case "swipe":
                // this is a touch across half the screen's width at mid height: it begins in one frame and ends in the next.
                float from = Screen.width * (parts[1] == "left" ? 0.75f : 0.25f);
                Input.touches = new[] { new Touch { position = new Vector2(from, Screen.height / 2), phase = TouchPhase.Began } };
                Frame();
                Input.touches = new[] { new Touch { position = new Vector2(Screen.width - from, Screen.height / 2), phase = TouchPhase.Ended } };
                Frame();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(parts[1]));
                Frame();
                break;
            case "keyboard":
                AndroidJavaObject.KeyboardHeight = int.Parse(parts[1]);
                Frame();
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return !QuitRequested;
    }

    /// <summary>
    /// this calls a method of the scene's object of that type, as a button's OnClick does.
    /// </summary>
    private void Call(string target, string argument)
    {
        int dot = target.LastIndexOf('.');
        object instance = Find(target.Substring(0, dot));
        MethodInfo method = instance.GetType().GetMethods().First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (argument == null ? 0 : 1));
        object[] arguments = argument == null ? null : new[] { Argument(argument, method.GetParameters()[0].ParameterType) };
        method.Invoke(instance, arguments);
    }

    /// <summary>
    /// this turns an argument into a value: a field of the scene such as GameManager.LocationButtons[1], or a literal.
    /// </summary>
    private object Argument(string argument, Type type)
    {
        if (type == typeof(string))
            return argument;
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            return Resolve(argument);
        return Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// this reads a field of the scene's object of a type, with an optional list index: Type.Field or Type.Field[i].
    /// </summary>
    public static object Resolve(string path)
    {
        int index = -1;
        if (path.EndsWith("]"))
        {
            int open = path.IndexOf('[');
            index = int.Parse(path.Substring(open + 1, path.Length - open - 2));
            path = path.Substring(0, open);
        }
        int dot = path.LastIndexOf('.');
        object instance = Find(path.Substring(0, dot));
        object value = instance.GetType().GetField(path.Substring(dot + 1)).GetValue(instance);
        return index < 0 ? value : ((IList)value)[index];
    }

    /// <summary>
    /// this finds the scene's active script of the type with that name.
    /// </summary>
    private static MonoBehaviour Find(string typeName)
    {
        return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().Name == typeName || b.GetType().FullName == typeName);
    }

    /// <summary>
    /// this prints the open screens and dialogs, then the texts, images and buttons that can be seen, then each web view.
    /// </summary>
    private void Show()
    {
        if (HostScenes.Root == null)
            return;
        output.WriteLine("open: " + string.Join(", ", HostScenes.Screens.Values.Where(s => s.IsOpen).OrderBy(s => s.Layer).Select(s => s.name)));
        foreach (Component component in HostScenes.Root.GetComponentsInChildren<Component>())
        {
            string path = PathOf(component.transform);
            if (component is Text text)
                output.WriteLine("text " + path + ": " + text.text);
            else if (component is Image image)
                output.WriteLine("image " + path + ": " + (image.sprite == null ? "none" : image.sprite.name));
            else if (component is Button button)
                output.WriteLine("button " + path + (button.interactable ? "" : " (not interactable)"));
        }
        // this lists the web views of hidden screens too: a native web view is drawn over the app by its own visibility.
        foreach (WebViewObject webView in HostScenes.Root.GetComponentsInChildren<WebViewObject>(true))
            output.WriteLine("webview " + PathOf(webView.transform) + ": " + webView.Url + " margins " + string.Join(" ", webView.Margins) + (webView.Visible ? " visible" : " hidden"));
    }

    private static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }
}
