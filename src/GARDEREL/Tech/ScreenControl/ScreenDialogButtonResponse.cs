/*
 * Pressing a dialog button closes its still-open screen, then runs the callback EnableButton
 * assigned; if the screen is closed, nothing happens.
 */
namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Button reponse for the dialog screen
    /// </summary>
    public class ScreenDialogButtonResponse : ScreenButtonResponse {

        public System.Action Callback;

        protected override void ButtonInteract() {

            if (Screen.IsOpen) {
                Screen.Close();

                // Runs whatever result Close returned.
                if (Callback != null) {
                    Callback();
                }
            }
        }
    }

}
