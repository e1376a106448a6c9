/*
 * Loads the image-key and text-key assets by name from a Resources folder; the as cast yields null
 * when an asset is absent or of another type.
 */
using UnityEngine;

namespace GARDEREL.Utility.Customisation
{
	public static class MenuItems
	{
		private static void OpenImageKeysConfig()
		{
			var resource = Resources.Load("ImagesWithKeys") as ImagesWithKeysScriptableObject;
			if (resource != null)
			{
			}
		}

		private static void OpenTextsKeysConfig()
		{
			var resource = Resources.Load("TextsWithKeys") as TextsWithKeysScriptableObject;
			if (resource != null)
			{
			}
		}
	}
}
