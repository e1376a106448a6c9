using UnityEngine;
using UnityEngine.UI;

public class ErrorCatcher : MonoBehaviour {

    public Text DebugText;

    void Start() {
        Application.logMessageReceived += LogCallback;
    }

    /// <summary>
    /// Runs for every log message from Start until OnDisable. Only errors and exceptions are logged
    /// again, this time with their stack trace.
    /// </summary>
    void LogCallback(string condition, string stackTrace, LogType type) {
        if (DebugText != null) {
            DebugText.text += " Type: " + type + " condition: " + condition;
        }

        if (type == LogType.Exception || type == LogType.Error) {
            Debug.LogError(" Type: " + type + " condition: " + condition + "\nstacktrace: " + stackTrace);
        }
    }

    void OnDisable() {
        Application.logMessageReceived -= LogCallback;
    }
}
