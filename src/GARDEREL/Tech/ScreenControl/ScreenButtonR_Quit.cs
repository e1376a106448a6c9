/*
 * Quits the application when the button's main interaction fires, on left release.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenButtonR_Quit : ScreenButtonResponse
    {
		protected override void ButtonInteract(){
            Application.Quit();
        }
    }
}
