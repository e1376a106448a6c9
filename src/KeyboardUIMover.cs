/*
 * On Android, slides a panel up while the on-screen keyboard covers part of the screen, and back
 * when it closes. FixedUpdate polls the keyboard height through Java calls. It moves the panel
 * once the reading is the same on two polls in a row and covers between 20% and 80% of the screen,
 * and optionally shows a background and fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class KeyboardUIMover : MonoBehaviour {

	public InputField FocusInput;
	public RectTransform RectToMove;
	public RectTransform canvas;
	public GameObject Background;
	public GameObject Fade;

	public float MoveDuration = 0.3f;

	private float keyboardHeight;
	private float previousKeyboardHeight;
	private float margin;
	private float originalPosition;
	private bool hasFocus;

	[Header("For partial move")]
	public bool PartialMove = true;

	private float screenHeight;

	// Use this for initialization
	void Start () {
		// The y position the panel tweens back to when the keyboard closes.
		originalPosition = RectToMove.anchoredPosition.y;
	}

	void FixedUpdate() {
		
		if(FocusInput != null) {
			if(FocusInput.isFocused && !hasFocus){
				// keyboardHeight holds the previous poll's reading, so this needs two equal
				// non-zero readings before moving.
				if(GetKeyboardHeight() > 0 && GetKeyboardHeight() == keyboardHeight) {
					screenHeight = Screen.height;
					float percentageOfKeyboard = (keyboardHeight / screenHeight) * 100;

					if(percentageOfKeyboard > 20 && percentageOfKeyboard < 80) {

						hasFocus = true;

						Rect size = RectToMove.rect;
						// Example: an 800 px keyboard on a 2000 px screen is 40%; with a rect 1000
						// tall this gives 400, plus 800 × 0.2 = 160 below, so the panel rises by
						// 560.
						float movementValue =  (size.height / 100) * percentageOfKeyboard;
						float newPos = RectToMove.anchoredPosition.y + movementValue;

						newPos += keyboardHeight * 0.2f;
						if(PartialMove) {
							Background.SetActive(true);
							Fade.SetActive(true);
						}

						RectToMove.DOAnchorPosY(newPos, MoveDuration, true);
					}
				}
				keyboardHeight = GetKeyboardHeight();
			}
		}

		// Runs even without a focus field, and returns the panel as soon as the measured height is
		// zero.
		if(hasFocus && GetKeyboardHeight() == 0) {
			Debug.Log("--- Moving back ---");
			hasFocus = false;
			RectToMove.DOAnchorPosY(originalPosition, 0.3f, true);
			if(PartialMove) {
				Background.SetActive(false);
				Fade.SetActive(false);
			}
		}
	}

	public int GetKeyboardHeight() {
		using(AndroidJavaClass unity3d = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			AndroidJavaObject activity = unity3d.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject unityPlayer = activity.Get<AndroidJavaObject>("mUnityPlayer");

			AndroidJavaObject view = unityPlayer.Call<AndroidJavaObject>("getView");

			using(AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect")) {
				view.Call("getWindowVisibleDisplayFrame", rect);
				view.Dispose();
				unityPlayer.Dispose();
				activity.Dispose();
				// Any part of the screen height outside the window's visible frame counts as
				// keyboard.
				return Screen.height - rect.Call<int>("height");
			}
		}
    }
}
