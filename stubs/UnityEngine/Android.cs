// Stand-in for Unity's UnityEngine.AndroidJavaClass and AndroidJavaObject (plain; they answer the Java
// calls KeyboardUIMover.GetKeyboardHeight makes, from a keyboard height that the host's part sets).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // this is how many pixels of the screen's height the soft keyboard covers (0 = hidden).
        public static int KeyboardHeight { get; set; }

        protected readonly string className;

        // this is the height of an android.graphics.Rect, filled in by getWindowVisibleDisplayFrame.
        private int rectHeight;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        // this reads an instance field: the activity's mUnityPlayer.
        public T Get<T>(string fieldName)
        {
            if (fieldName == "mUnityPlayer")
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayer");
            }
            throw new NotSupportedException(className + "." + fieldName);
        }

        // this calls a method that returns a value: UnityPlayer.getView() and Rect.height().
        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getView":
                    return (T)(object)new AndroidJavaObject("android.view.View");
                case "height":
                    return (T)(object)rectHeight;
                default:
                    throw new NotSupportedException(className + "." + methodName);
            }
        }

        // this calls a void method: View.getWindowVisibleDisplayFrame(rect) sets the rect to the
        // part of the screen the keyboard leaves visible.
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "getWindowVisibleDisplayFrame")
            {
                throw new NotSupportedException(className + "." + methodName);
            }
            ((AndroidJavaObject)args[0]).rectHeight = Screen.height - KeyboardHeight;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        // this reads a static field: UnityPlayer.currentActivity.
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw new NotSupportedException(className + "." + fieldName);
        }
    }
}
