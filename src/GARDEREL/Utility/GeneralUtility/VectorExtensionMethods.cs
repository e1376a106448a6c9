using UnityEngine;
namespace GARDEREL.Utility.GeneralUtility
{
	/// <summary>
	/// Vector3 is a struct, so each method edits a copy and returns it.
	/// </summary>
	public static class VectorExtensionMethods
	{
		// X
		public static Vector3 WithX(this Vector3 v, float x)
		{
			v.x = x;
			return v;
		}
		// Z
		public static Vector3 WithZ(this Vector3 v, float z)
		{
			v.z = z;
			return v;
		}
	}
}
