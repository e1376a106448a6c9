/*
 * Each method returns a copy of a Color with one channel replaced; Color is a struct, so the
 * caller's own value is unchanged.
 */
using UnityEngine;
namespace GARDEREL.Utility.GeneralUtility
{
	public static class ColorExtensionMethods
	{
		// Red
		public static Color WithR(this Color c, float r)
		{
			c.r = r;
			return c;
		}
		// Green
		public static Color WithG(this Color c, float g)
		{
			c.g = g;
			return c;
		}
		// Blue
		public static Color WithB(this Color c, float b)
		{
			c.b = b;
			return c;
		}
		// Alpha
		public static Color WithA(this Color c, float a)
		{
			c.a = a;
			return c;
		}
	}
}
