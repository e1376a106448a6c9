using UnityEngine;
using UnityEngine.UI;

public class ErrorCatcher : MonoBehaviour {

    public Text DebugText;

    void Start() {
        Application.logMessageReceived += LogCallback;
    }

    /// <summary>
    /// Runs for every log message from Start until OnDisable. Only errors and exceptions are logged
    /// again, this time with their stack trace, while this handler is off, so it doesn't see its own.
    /// </summary>
    void LogCallback(string condition, string stackTrace, LogType type) {
        if (DebugText != null) {
            DebugText.text += " Type: " + type + " condition: " + condition;
        }

        if (type == LogType.Exception || type == LogType.Error) {
            Application.logMessageReceived -= LogCallback;
            Debug.LogError(" Type: " + type + " condition: " + condition + "\nstacktrace: " + stackTrace);
            Application.logMessageReceived += LogCallback;
        }
    }

    void OnDisable() {
        Application.logMessageReceived -= LogCallback;
    }
}
