/*
 * Fades a screen's CanvasGroup as its open and close steps. StartOpen and StartClose set the
 * target alpha, and Update eases alpha toward it each frame and calls the matching completion step
 * on arrival. NextButton stays non-interactable while a fade runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl {
	[RequireComponent(typeof(CanvasGroup))]
	public class ScreenA_Fade : ScreenAnimator {

		public Button NextButton;
		[Range(0f, 1f)]
		public float CompleteCloseAtAlpha;
		public float MoveSpeed = 1f;
		public float LerpSpeed = 4f;

		protected CanvasGroup screenGroup;
		protected float alpha;
		protected float targetAlpha;

		protected override void AwakeAnimator(){
			base.AwakeAnimator();
			targetAlpha = Screen.IsOpen ? 1 : 0;
			alpha = Screen.State == ScreenState.open ? 1 : 0;
			if(screenGroup == null){
				screenGroup = gameObject.GetComponent<CanvasGroup>();
			}
			screenGroup.alpha = alpha;
		}

		void Update(){
			if(alpha != targetAlpha){
				// A constant step is applied first and then a proportional one, so alpha closes in
				// quickly near the target and still lands on it exactly; with MoveSpeed 1 at 60
				// fps the constant step is about 0.017.
				alpha = Mathf.MoveTowards(alpha, targetAlpha, MoveSpeed * Time.unscaledDeltaTime);
				alpha = Mathf.Lerp(alpha, targetAlpha, LerpSpeed * Time.unscaledDeltaTime);
				screenGroup.alpha = alpha;
				switch(Screen.State){
				case ScreenState.opening:
					if(alpha == targetAlpha){
						CompleteOpen();
					}
					break;
				case ScreenState.closing:
				case ScreenState.closed:
					// While closing, CompleteClose fires as soon as alpha falls to
					// CompleteCloseAtAlpha, but FinishClose waits until alpha reaches zero.
					if(alpha <= CompleteCloseAtAlpha && Screen.State == ScreenState.closing){
						CompleteClose();
					}
					if(alpha == targetAlpha){
						FinishClose();
					}
					break;
				}
			}
		}

		protected override void StartOpen(int direction){
			targetAlpha = 1;
			if(alpha == targetAlpha){
				CompleteOpen();
			}
			if(NextButton){
				NextButton.interactable = false;
			}
		}
		
		protected override void StartClose(int direction){
			targetAlpha = 0;
			if(NextButton){
				NextButton.interactable = false;
			}
			// Update skips when alpha already equals the target, so the close finishes here.
			if(alpha == targetAlpha){
				FinishClose();
			}
		}

		protected override void CompleteOpen(){
			base.CompleteOpen();
			alpha = targetAlpha;
			screenGroup.alpha = alpha;
			if(NextButton){
				NextButton.interactable = true;
			}
		}

		protected override void FinishClose(){
			base.FinishClose();
			alpha = targetAlpha;
			screenGroup.alpha = alpha;
			if(NextButton){
				NextButton.interactable = true;
			}
		}
	}
}
