using System;
using System.IO;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tests.Framework
{
    // this gives each test a clean world: no objects, no cached singletons, the app's Resources,
    // and a play-mode player; it also builds screens as a scene would hold them.
    public abstract class FrameworkTest
    {
        protected FrameworkTest()
        {
            StubEngine.ClearWorld();
            GARDEREL.Utility.Singleton.Old.Singleton.Singletons.Clear();
            typeof(GARDEREL.Utility.Customisation.GARDEREL_Image)
                .GetField("_imageKeys", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, null);
            Application.dataPath = SrcFolder();
            Application.isEditor = false;
            Application.isPlaying = true;
            Application.OpenedURLs.Clear();
            Application.QuitRequested = false;
            Input.mousePosition = new Vector3(0, 0, 0);
        }

        // this is the repo's src/ folder, found by walking up from the test assembly.
        static string SrcFolder()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                {
                    return Path.Combine(dir.FullName, "src");
                }
            }
            throw new DirectoryNotFoundException("src/Resources");
        }

        // this is a component as a scene holds it: its fields set before the object wakes.
        protected static T Make<T>(Action<T> setup) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            setup(component);
            go.SetActive(true);
            return component;
        }

        protected static void Frames(int count, float deltaTime = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                StubEngine.RunFrame(deltaTime);
            }
        }

        // this is a canvas with a ScreenSwitchControl, still inactive so screens and catchers can be
        // added before the control wakes (Activate).
        protected static ScreenSwitchControl Canvas()
        {
            var root = new GameObject("Canvas");
            root.SetActive(false);
            return root.AddComponent<ScreenSwitchControl>();
        }

        protected static T AddScreen<T>(ScreenSwitchControl control, string name, int layer) where T : ScreenBase
        {
            T screen = Child(name, control).AddComponent<T>();
            screen.Layer = layer;
            return screen;
        }

        protected static ScreenBase AddScreen(ScreenSwitchControl control, string name, int layer)
        {
            return AddScreen<ScreenBase>(control, name, layer);
        }

        protected static void Activate(ScreenSwitchControl control)
        {
            control.gameObject.SetActive(true);
        }

        protected static GameObject Child(string name, Component parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        // this is a left click on a button, as the event system delivers it.
        protected static void Click(Component button)
        {
            var left = new PointerEventData { button = PointerEventData.InputButton.Left };
            button.GetComponent<ScreenButton>().OnPointerDown(left);
            button.GetComponent<ScreenButton>().OnPointerUp(left);
        }
    }
}
