namespace GARDEREL.Tech.ScreenControl {

    using UnityEngine;

    /// <summary>
    /// Button response for opening a dialog screen
    /// </summary>
    public class ButtonR_OpenDialog : ScreenButtonResponse {

        public Sprite Icon;
        public string Header;
        public string Body;

        public ScreenDialogOption[] Options;

        /// <summary>
        /// Forwards the inspector-set content and options to the shared dialog.
        /// </summary>
        protected override void ButtonInteract() {
            ScreenDialog.OpenDialog(Icon, Header, Body, Options);
        }
    }

}
