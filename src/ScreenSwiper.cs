/*
 * During an active tutorial, tracks the first touch from its start to its end and turns a roughly
 * horizontal swipe into tutorial navigation. A swipe to the left moves to the next screen and a
 * swipe to the right moves back.
 */
using UnityEngine;

public class ScreenSwiper : MonoBehaviour
{
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;


	void Update () 
    {
		if(TutorialManager.instance.IsTutorialActive && Input.touches.Length > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                firstPressPos = touch.position;
            }

            if (touch.phase == TouchPhase.Ended)
            {
                secondPressPos = touch.position;

                currentSwipe = secondPressPos - firstPressPos;
                // After normalizing, |y| < 0.5 keeps only swipes within 30 degrees of horizontal.
                currentSwipe.Normalize();

                //swipe left
                if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    // The length is taken from the raw difference, because currentSwipe now has
                    // length 1; swipes of 50 pixels or less are ignored.
                    if((secondPressPos - firstPressPos).magnitude > 50)
                    {
                        TutorialManager.instance.NextScreen();

                    }
                }
                //swipe right
                if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    if((secondPressPos - firstPressPos).magnitude > 50)
                    {
                        TutorialManager.instance.PreviousScreen();
                    }
                }
            }
        }
	}
}
