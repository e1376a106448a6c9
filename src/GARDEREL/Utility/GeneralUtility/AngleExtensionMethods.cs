using UnityEngine;
namespace GARDEREL.Utility.GeneralUtility
{

	public static class AngleExtensionMethods
	{
		// Gets us the angle of the given direction measured from up
		public static float GetAngle(this Vector2 delta)
		{
			// We use this to get the angle from an up direction
			float angle = Vector2.Angle(Vector2.up, delta);

			// We want to flip to negative angles if we are pointing right rather than pointing left
			if (delta.x > 0)
				angle *= -1;

			// Vector2.Angle is unsigned (0 to 180). Negating it for rightward vectors and wrapping
			// gives counter-clockwise degrees from up: (1,0) gives -90, which becomes 270, and
			// (-1,0) gives 90.
			return angle.CorrectAngle();
		}

		// Gets us our rotated vector
		public static Vector2 RotateVector(this Vector2 v, float degrees)
		{
			// This is to prevent rotating something by 0 degrees
			if (degrees == 0) return v;

			// To avoid calling this multiple times
			float radians = degrees * Mathf.Deg2Rad;

			// Perform our rotation using cosin and sinus
			float cos = Mathf.Cos(radians);
			float sin = Mathf.Sin(radians);

			// Get our original x and y vectors to use in rotation calculation
			float x = v.x;
			float y = v.y;

			// Do the actual transformation for x and y to be rotated by the given degrees
			v.x = (x * cos) - (y * sin);
			// Counter-clockwise rotation about the origin: (1,0) rotated by 90 gives (0,1).
			v.y = (x * sin) + (y * cos);

			// Return our result
			return v;
		}

		/// <summary>
		/// Only x and y are rotated; z is returned unchanged, so this rotates about the z axis.
		/// </summary>
		public static Vector3 RotateVector(this Vector3 v, float degrees)
		{
			// This is to prevent rotating something by 0 degrees
			if (degrees == 0) return v;

			// To avoid calling this multiple times
			float radians = degrees * Mathf.Deg2Rad;

			// Perform our rotation using cosin and sinus
			float cos = Mathf.Cos(radians);
			float sin = Mathf.Sin(radians);

			// Get our original x and y vectors to use in rotation calculation
			float x = v.x;
			float y = v.y;

			// Do the actual transformation for x and y to be rotated by the given degrees
			v.x = (x * cos) - (y * sin);
			v.y = (x * sin) + (y * cos);

			// Return our result
			return v;
		}

		// Sets the value between 0 and 360
		public static float CorrectAngle(this float angle)
		{
			// Make sure it is in range with 360 and 0
			// The shouldn't really come to a lot of repetitions hopefully
			while (angle > 360)
				angle -= 360;
			// 360 is left as is, so results lie in 0 to 360 inclusive: 370 gives 10 and -30 gives
			// 330. The loop count grows with the size of the angle.
			while (angle < 0)
				angle += 360;

			return angle;
		}

		public static float ComparisonAngle(this float angle, float comparison)
		{
			// Make sure the angle we compare with is between the range of comparison - 180, comparison + 180
			while (angle > comparison + 180)
				angle -= 360;
			while (angle < comparison - 180)
				angle += 360;

			// Moves angle by whole turns to within 180 of comparison. 350 against 10 becomes -10,
			// so Lerp and MoveTowards take the short way round.
			return angle;
		}
	}
}
