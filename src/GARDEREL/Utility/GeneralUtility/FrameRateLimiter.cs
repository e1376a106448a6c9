/*
 * Sets the application's target frame rate once, on Awake.
 */
using UnityEngine;

namespace GARDEREL.Utility.GeneralUtility {
	public class FrameRateLimiter : MonoBehaviour {

		public int TargetFrameRate = 30;

		void Awake(){
			Application.targetFrameRate = TargetFrameRate;
		}
	}
}
