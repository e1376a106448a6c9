// Stand-in for Unity's UnityEngine.Application (plain; only the members this project calls). The host
// sets the paths and reads OpenedURLs and QuitRequested.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string streamingPath;

        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stub-data");

        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "src");

        // this follows dataPath until it is set.
        public static string streamingAssetsPath
        {
            get { return streamingPath ?? dataPath + "/StreamingAssets"; }
            set { streamingPath = value; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        // these tell play mode in the player; a test may set them to stand for the editor's edit mode.
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        public static List<string> OpenedURLs { get; } = new List<string>();

        public static bool QuitRequested { get; set; }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        // this tells the handlers of a log message; what they log themselves is passed round too.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
