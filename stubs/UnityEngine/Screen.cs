// Stand-in for Unity's UnityEngine.Screen, SleepTimeout, Camera, ScreenCapture and TextMesh (plain;
// only the members this project calls). There is no display: sizes are set by the host's part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class Camera : Behaviour
    {
        // this has no projection: screen points are world points.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class ScreenCapture
    {
        // this is a 1x1 transparent PNG; nothing is rendered, so the capture is blank.
        private static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        // this keeps the paths of the screenshots written, for the host to read.
        public static List<string> SavedPaths { get; } = new List<string>();

        public static void CaptureScreenshot(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(filename, blankPng);
            SavedPaths.Add(filename);
        }
    }

    // this is a 3D text renderer; it only keeps its text.
    public class TextMesh : Component
    {
        public string text;
    }
}
