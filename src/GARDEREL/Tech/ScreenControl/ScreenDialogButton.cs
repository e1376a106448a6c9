namespace GARDEREL.Tech.ScreenControl {

    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Individual button for the dialog screen
    /// </summary>
    [ExecuteInEditMode]
    public class ScreenDialogButton : ScreenElement {

        /// <summary>
        /// The maximum size the button can grow. If in a horizontal or vertical group and this is 0 or less
        /// then the button will grow to fill the space.
        /// </summary>
        public Vector2 MaxSize;

        /// <summary>
        /// The text to be used in the button
        /// </summary>
        public Text ButtonText;

        private ScreenDialogButtonResponse response;

        /// <summary>
        /// Expects a ScreenDialogButtonResponse on this object or a child; otherwise setting the
        /// callback throws.
        /// </summary>
        public void EnableButton(string buttonName, System.Action callback) {

            this.ButtonText.text = buttonName;

            if (response == null) {
                response = this.gameObject.GetComponentInChildren<ScreenDialogButtonResponse>();
            }

            response.Callback = callback;

            this.gameObject.SetActive(true);
        }

        public void DisableButton() {
            this.gameObject.SetActive(false);
        }

        #region Editor

        private void OnEnable() {
            CheckSize();
        }

        private void Update() {
            CheckSize();
        }

        private RectTransform myTransform, buttonTransform;
        private Vector2 mySize;

        /// <summary>
        /// Clamps the first child's size to MaxSize, on each axis where it is above 0, whenever
        /// this object's size changes. For example, a size of (300, 80) with MaxSize (200, 100)
        /// gives (200, 80).
        /// </summary>
        private void CheckSize() {

            if (myTransform == null) {
                myTransform = transform.GetComponent<RectTransform>();
            }

            if (buttonTransform == null) {
                buttonTransform = transform.GetChild(0).GetComponent<RectTransform>();
            }

            // Comparing with the last seen size skips work in most frames, since this runs every
            // frame, including in the editor.
            if (myTransform.sizeDelta != mySize) {
                mySize = myTransform.sizeDelta;

                Vector2 v2 = buttonTransform.sizeDelta;
                Vector2 size = myTransform.sizeDelta;

                v2.x = MaxSize.x > 0 ? Mathf.Min(size.x, MaxSize.x) : size.x;
                v2.y = MaxSize.y > 0 ? Mathf.Min(size.y, MaxSize.y) : size.y;

                buttonTransform.sizeDelta = v2;

            }

        }
        #endregion
    }

}
