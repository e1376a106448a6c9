/*
 * Extends the UI Image so that its sprite and color come from an ImagesWithKeys asset loaded from
 * Resources and looked up by Key. Setting UseLocalValuesNotKeys keeps the inspector values
 * instead. In edit mode, Awake applies the asset's placeholder entry and then the keyed entry, and
 * OnEnable reapplies the keyed entry on each enable. SaveCurrentValue writes the current sprite
 * and color back under Key, while UpdateValue applies a model passed in by the caller. The asset
 * is loaded the first time it is needed and kept in a static field that every instance shares.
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
    /// Using local values or the ScriptableObjectKeySearch, set the Image color and sprite.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("UI/GARDEREL_Image", 11)]
    public class GARDEREL_Image : UnityEngine.UI.Image
    {
        // RESOURCE PATH USED TO LOAD IMAGE KEYS
        private const string IMAGES_WITH_KEYS_RESOURCE_NAME = "ImagesWithKeys";

        /// <summary>
        /// When true, Awake and ResetToKeyValue leave sprite and color untouched, but
        /// SaveCurrentValue and UpdateValue still act.
        /// </summary>
        [Header("GARDEREL Image Settings")]
        public bool UseLocalValuesNotKeys = false;
        public string Key = "category.imageName";

        /// <summary>
        /// Static, so every GARDEREL_Image shares one loaded asset until the domain reloads.
        /// </summary>
        private static ImagesWithKeysScriptableObject _imageKeys = null;

        private void Awake()
        {
            // Only in the editor outside play mode, and not with local values, which stay as set.
            // The placeholder applies first, then the keyed entry overrides it.
            if (Application.isEditor && !Application.isPlaying && !UseLocalValuesNotKeys)
            {
                CacheScriptableObject();

                if(_imageKeys == null)
                {
                    Debug.LogWarning("No Scriptable Objects With Name: ImagesWithKeys  - Is Available");
                    return;
                }

                // Without a placeholder entry, Awake returns before ResetToKeyValue, and OnEnable,
                // which runs after Awake, still applies the keyed entry.
                ImageWithKeyModel placeholderModel = _imageKeys.GetPlaceholderEntry();

                if(placeholderModel == null)
                {
                    return;
                }

                sprite = placeholderModel.ImageToUse;
                color = placeholderModel.ColorToUse;

                if(!UseLocalValuesNotKeys)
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

            if(_imageKeys == null)
            {
                Debug.LogWarning("No Scriptable Objects With Name: ImagesWithKeys  - Is Available");
                return;
            }

            // Stores the current sprite and color under Key even when UseLocalValuesNotKeys is
            // set.
            _imageKeys.StoreNewEntry(new ImageWithKeyModel()
            {
                Key = Key,
                ColorToUse = color,
                ImageToUse = sprite
            });
        }

        public void ResetToKeyValue()
        {
            if(UseLocalValuesNotKeys)
            {
                return;
            }

            CacheScriptableObject();

            if (_imageKeys == null)
            {
                Debug.LogWarning("No Scriptable Objects With Name: ImagesWithKeys  - Is Available");
                return;
            }

            // A null result leaves the current sprite and color as they are.
            ImageWithKeyModel model = _imageKeys.GetModelUsingKey(Key, false);

            if (model == null)
            {
                return;
            }

            sprite = model.ImageToUse;
            color = model.ColorToUse;
        }

        /// <summary>
        /// Ignores Key and UseLocalValuesNotKeys, and any callback runs once at the end of the
        /// current frame through a coroutine.
        /// </summary>
        public void UpdateValue(ImageWithKeyModel model, bool refocusUpdate = false, System.Action callback = null)
        {
            if(model == null)
            {
                return;
            }

            sprite = model.ImageToUse;
            color = model.ColorToUse;

            if(refocusUpdate)
            {
            }

            if(callback != null)
            {
                StartCoroutine(SingleFrameDelay(callback));
            }
        }

        private void CacheScriptableObject()
        {
            if (_imageKeys == null)
            {
                // A missing asset, or one of another type, yields null here, so the load is tried
                // again on the next call.
                _imageKeys = Resources.Load(IMAGES_WITH_KEYS_RESOURCE_NAME) as ImagesWithKeysScriptableObject;
            }
        }


        private System.Collections.IEnumerator SingleFrameDelay(System.Action callback)
        {
            yield return new WaitForEndOfFrame();
            callback();
        }

    }
}
