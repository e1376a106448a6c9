/*
 * Small extensions for remapping a value linearly between ranges, flipping an int's sign at
 * random, and formatting seconds as m:ss.
 */
using UnityEngine;

namespace GARDEREL.Utility.GeneralUtility {
	public static class ExtensionMethods {

		public static float LinearRemap(this float value, float valueRangeMin, float valueRangeMax, float newRangeMin, float newRangeMax)
		{
			// The result is not clamped: 15 mapped from 10–20 onto 0–100 gives 50, and 25 gives
			// 150.
			return (value - valueRangeMin) / (valueRangeMax - valueRangeMin) * (newRangeMax - newRangeMin) + newRangeMin;
		}

		public static int WithRandomSign(this int value, float negativeProbability = .5f)
		{
			return Random.value < negativeProbability ? -value : value;
		}

		public static string TimeString(this float time, bool twoDigitMinutes = true)
		{
			// Both parts are truncated, so 125.9 seconds gives 2 and 5 and prints "02:05".
			int minutes = (int)(time / 60f);
			int seconds = (int)(time - minutes * 60f);
			string minuteString = minutes + string.Empty;
			if (twoDigitMinutes && minutes < 10) minuteString = "0" + minuteString;
			string secondString = seconds + string.Empty;
			if (seconds < 10) secondString = "0" + secondString;
			return minuteString + ":" + secondString;
		}
	}
}
