namespace GARDEREL.Tech.ScreenControl {

    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Structure containing data for one button option
    /// </summary>
    [Serializable]
    public class ScreenDialogOption {

        public string Text;
        /// <summary>
        /// This delegate is not serialized, so callbacks must be set in code, not in the inspector.
        /// </summary>
        public System.Action Callback;
    }
}
