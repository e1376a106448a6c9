// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (plain; only the members this
// project calls). The host's part sets the mouse position, the touches and the keys pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // this holds the touches of the coming frame; EndFrame clears them, as each phase lasts one frame.
        public static Touch[] touches { get; set; } = Array.Empty<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // this makes GetKeyDown(key) true until the end of the next frame.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // this drops the per-frame state (keys pressed, touches); StubEngine.RunFrame calls it last.
        public static void EndFrame()
        {
            keysDown.Clear();
            touches = Array.Empty<Touch>();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        P = 112
    }
}
