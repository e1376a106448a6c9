using GARDEREL.Utility.Singleton.Old;

namespace GARDEREL.Tech.ScreenControl {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Screen for opening a dialog with multiple buttons
    /// </summary>
    public class ScreenDialog : ScreenBase, ISingleton {

        /// <summary>
        /// The default text on the button
        /// </summary>
        [Header("Settings")]
        public string DefaultButtonText = "Ok";

        /// <summary>
        /// The image used to display the icon
        /// </summary>
        [Header("References")]
        public Image ImageIcon;

        /// <summary>
        /// The text used for the header
        /// </summary>
        public Text TextHeader;

        /// <summary>
        /// The text used for the body
        /// </summary>
        public Text TextBody;

        /// <summary>
        /// The container for the buttons
        /// </summary>
        public RectTransform ButtonParent;

        /// <summary>
        /// Prefab used to generate new buttons
        /// </summary>
        public ScreenDialogButton ButtonPrefab;

        /// <summary>
        /// List of all current available buttons
        /// </summary>
        private List<ScreenDialogButton> buttons;

        /// <summary>
        /// These overloads leave the header or icon null, which hides that part of the dialog.
        /// </summary>
        public static void OpenDialog(string body, params ScreenDialogOption[] options) {
            OpenDialog(null, null, body, options);
        }

        public static void OpenDialog(string header, string body, params ScreenDialogOption[] options) {
            OpenDialog(null, header, body, options);
        }

        public static void OpenDialog(Sprite icon, string header, string body, params ScreenDialogOption[] options) {
            Singleton.Get<ScreenDialog>().OpenDialogInternal(icon, header, body, options);
        }

        private void OpenDialogInternal(Sprite icon, string header, string body, params ScreenDialogOption[] options) {

            // A dialog always has at least one button, so it can always be dismissed. A null
            // options array throws here instead.
            if (options.Length == 0) {
                options = new ScreenDialogOption[] {
                    new ScreenDialogOption()
                    {
                        Text = DefaultButtonText
                    }
                };
            }

            ImageIcon.enabled = icon != null;
            ImageIcon.sprite = icon;

            // The parent object of the text is toggled so any frame around empty text hides with
            // it.
            TextHeader.transform.parent.gameObject.SetActive(header != null && header != string.Empty);
            TextHeader.text = header;

            TextBody.transform.parent.gameObject.SetActive(body != null && body != string.Empty);
            TextBody.text = body;

            if (buttons == null) {
                buttons = new List<ScreenDialogButton>();
            }

            // Buttons are pooled: existing ones are reused, new ones are made when more are
            // needed, and extras are hidden rather than destroyed.
            for (int i = 0; i < options.Length || i < buttons.Count; i++) {
                if (i < options.Length) {
                    ScreenDialogButton button = null;
                    if (i < buttons.Count) {
                        button = buttons[i];
                    } else {
                        button = CreateNewButton();
                    }

                    button.EnableButton(options[i].Text, options[i].Callback);
                } else {
                    buttons[i].DisableButton();
                }
            }

            // Goes through the normal switch checks, so a blocked switch leaves the content
            // updated but the dialog unopened.
            Open();
        }

        private ScreenDialogButton CreateNewButton() {

            ScreenDialogButton newButton = Instantiate(ButtonPrefab, this.ButtonParent);
            buttons.Add(newButton);
            return newButton;
        }
    }

}
