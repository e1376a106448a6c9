/*
 * Extends the UI Text so that its string and color come from a TextsWithKeys asset loaded from
 * Resources and looked up by Key. Setting UseLocalValuesNotKeys keeps the inspector values
 * instead. In edit mode, Awake applies the asset's placeholder entry, turns on best-fit sizing and
 * then applies the keyed entry, and OnEnable reapplies the keyed entry on each enable.
 * SaveCurrentValue writes the current text and color back under Key, while UpdateValue applies a
 * model passed in by the caller. Each instance loads and keeps its own reference to the asset.
 */
using GARDEREL.Utility.Customisation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GARDEREL.Utility.Customisation
{
    /// <summary>
    /// Using local values or the ScriptableObjectKeySearch, set the Text color and value.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("UI/GARDEREL_Text", 10)]
    public class GARDEREL_Text : UnityEngine.UI.Text
    {
        // RESOURCE PATH USED TO LOAD TEXT KEYS
        private const string TEXTS_WITH_KEYS_RESOURCE_NAME = "TextsWithKeys";

        [Header("GARDEREL Text Settings")]
        public bool UseLocalValuesNotKeys = false;
        public string Key = "category.textName";

        /// <summary>
        /// This field is per instance, unlike the static field in GARDEREL_Image, so each component
        /// calls Resources.Load on its first use.
        /// </summary>
        private TextsWithKeysScriptableObject _textsKeys = null;

        private void Awake()
        {
            // Only in the editor outside play mode, and not with local values, which stay as set.
            // The placeholder applies first, then the keyed entry overrides it.
            if (Application.isEditor && !Application.isPlaying && !UseLocalValuesNotKeys)
            {
                CacheScriptableObject();

                if (_textsKeys == null)
                {
                    Debug.LogWarning("No Scriptable Objects With Name: TextsWithKeys  - Is Available");
                    return;
                }

                TextsWithKeysModel placeholderModel = _textsKeys.GetPlaceholderEntry();

                // Without a placeholder entry, Awake stops before ResetToKeyValue and leaves the
                // keyed entry to OnEnable, which runs after Awake.
                if (placeholderModel == null)
                {
                    return;
                }

                text = placeholderModel.TextValue;
                color = placeholderModel.ColorToUse;
                // Best fit is set only here, next to the placeholder, and ResetToKeyValue and
                // UpdateValue change text and color but never this setting.
                resizeTextForBestFit = true;

                if (!UseLocalValuesNotKeys)
                {
                    ResetToKeyValue();
                }

            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            ResetToKeyValue();

        }

        public void SaveCurrentValue()
        {
             CacheScriptableObject();

                if (_textsKeys == null)
                {
                    Debug.LogWarning("No Scriptable Objects With Name: TextsWithKeys  - Is Available");
                    return;
                }

            _textsKeys.StoreNewEntry(new TextsWithKeysModel()
            {
                Key = Key,
                ColorToUse = color,
                TextValue = text
            });

        }

        public void ResetToKeyValue()
        {
            if(UseLocalValuesNotKeys)
            {
                return;
            }

            CacheScriptableObject();

            if (_textsKeys == null)
            {
                Debug.LogWarning("No Scriptable Objects With Name: TextsWithKeys  - Is Available");
                return;
            }

            // A null result leaves the current text and color unchanged.
            TextsWithKeysModel model = _textsKeys.GetModelUsingKey(Key, false);

            if (model == null)
            {
                return;
            }

            text = model.TextValue;
            color = model.ColorToUse;
        }

        /// <summary>
        /// Ignores Key and UseLocalValuesNotKeys, and any callback runs once at the end of the
        /// current frame, after the new text is set.
        /// </summary>
        public void UpdateValue(TextsWithKeysModel model, bool refocusUpdate = false, System.Action callback = null)
        {
            if (model == null)
            {
                return;
            }

            text = model.TextValue;
            color = model.ColorToUse;

            if (refocusUpdate)
            {
            }

            if (callback != null)
            {
                StartCoroutine(SingleFrameDelay(callback));
            }
        }

        private void CacheScriptableObject()
        {
            if (_textsKeys == null)
            {
                // This is null when the asset is missing or of another type, which leaves the
                // field null so the next call tries again.
                _textsKeys = Resources.Load(TEXTS_WITH_KEYS_RESOURCE_NAME) as TextsWithKeysScriptableObject;
            }
        }

        private System.Collections.IEnumerator SingleFrameDelay(System.Action callback)
        {
            yield return new WaitForEndOfFrame();
            callback();
        }
    }
}
