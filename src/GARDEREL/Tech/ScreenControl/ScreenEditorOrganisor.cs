/*
 * Works only in the editor outside play mode, and only while organise is set. Each frame it tracks
 * the active child screens. When an active screen that is not yet tracked shares a layer with a
 * tracked one, it deactivates the tracked one and puts the new one in its slot, so switching a
 * screen on in the hierarchy hides the one it replaces on that layer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl {

    /// <summary>
    /// Helps orgainise the screens in the editor
    /// </summary>
    [ExecuteInEditMode]
    public class ScreenEditorOrganisor : MonoBehaviour {

        public bool organise;
        protected List<ScreenBase> activeScreens;

        private void Update() {

            if (Application.isPlaying || !organise) {
                return;
            }

            if (activeScreens == null) {
                activeScreens = new List<ScreenBase>();
            }

            // For Each Screen
            ScreenBase[] screens = this.gameObject.GetComponentsInChildren<ScreenBase>();
            for (int i = 0; i < screens.Length; i++) {

                if (screens[i] == null || screens[i].gameObject.activeSelf == false) {
                    continue;
                }

                bool replaced = false;
                for (int j = 0; j < activeScreens.Count; j++) {
                    // Destroyed entries compare equal to null through Unity's overloaded equality,
                    // so they are skipped here and pruned by the loop at the end.
                    if (activeScreens[j] == null || activeScreens[j] == screens[i]) {
                        continue;
                    }

                    if (activeScreens[j].Layer == screens[i].Layer) {
                        // Close target
                        activeScreens[j].gameObject.SetActive(false);
                        activeScreens[j] = screens[i];
                        replaced = true;
                        break;
                    }
                }

                if (!replaced && !activeScreens.Contains(screens[i])) {
                    activeScreens.Add(screens[i]);
                }
            }

            // Stepping i back after RemoveAt keeps the index on the element that moved into the
            // removed slot.
            for (int i = 0; i < activeScreens.Count; i++) {
                if (activeScreens[i] == null || activeScreens[i].gameObject.activeSelf == false) {
                    activeScreens.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
