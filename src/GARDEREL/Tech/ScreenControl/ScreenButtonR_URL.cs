/*
 * Opens the URL field through Application.OpenURL when the button is released with the left
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenButtonR_URL : ScreenButtonResponse
    {
        public string URL = null;

		protected override void ButtonInteract(){
            Application.OpenURL(URL);
        }
    }
}
