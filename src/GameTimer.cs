/*
 * Counts down from time, shows the remainder as mm:ss, and on reaching zero stops, clamps to 0 and
 * calls PuzzleManager.instance.TimerExpired once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour {
    /// <summary>
    /// Seconds remaining; time is the starting value each start or reset copies in.
    /// </summary>
    public float timer = 180.0f;
	public float time = 180.0f;  
    public bool timerActive = false;
    public Text txtTimer;

    void Update() {
        if (timerActive) {
            timer -= Time.deltaTime;
            if (timer <= 0) {
                timerActive = false;
                timer = 0;
                PuzzleManager.instance.TimerExpired();
            }
            // The whole seconds left. For example, 125.7 floors to 125 and shows as 02:05.
            float wholeSeconds = Mathf.Floor(timer);            
            string minutes = Mathf.Clamp(Mathf.Floor(wholeSeconds/60), 0, 60).ToString("00");
            // The modulo keeps seconds within 0 to 59.
            string seconds = Mathf.Clamp(wholeSeconds%60, 0, 60).ToString("00");
            txtTimer.text = minutes + ":" + seconds;
          }
    }

    public void StartTimer() {
		timer = time;
        timerActive = true;
    }

    public void ResetTimer() {
        timer = time;
        timerActive = false;
    }

    public void StopTimer() {
        timerActive = false;
    }

	/// <summary>
	/// Resumes from the current remainder, unlike StartTimer, which reloads time.
	/// </summary>
	public void RestartTimer() {
		timerActive = true; 
	}
}
