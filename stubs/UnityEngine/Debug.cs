// Stand-in for Unity's UnityEngine.Debug and LogType (plain; only the members this project calls).
// Each message goes to Application.logMessageReceived; to the console only when UNITY_STUB_LOG=1.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        static readonly bool toConsole = Environment.GetEnvironmentVariable("UNITY_STUB_LOG") == "1";

        public static void Log(object message)
        {
            Write(message, LogType.Log, new StackTrace(1, false).ToString());
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, new StackTrace(1, false).ToString());
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, new StackTrace(1, false).ToString());
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message?.ToString() ?? "Null";
            if (toConsole)
            {
                Console.WriteLine(type + ": " + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
