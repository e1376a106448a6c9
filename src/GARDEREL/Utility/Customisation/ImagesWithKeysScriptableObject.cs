/*
 * Stores keyed image entries (a sprite and a color) in named groups on an asset and pushes them to
 * GARDEREL_Image components in the scene. Lookups and writes only see groups whose name equals
 * CurrentGroup. Whenever the first group is missing or has no entries, the whole group array is
 * rebuilt to one default group holding the placeholder entry; this happens on enable and before
 * lookups or writes. ValuesGotChanged and GroupNameGotChanged rebuild the component cache before
 * updating, while overwriting an entry through StoreNewEntry reuses the cache and only reloads it
 * when it is empty.
 */
using System;
using UnityEngine;
namespace GARDEREL.Utility.Customisation
{
    [CreateAssetMenu(fileName = "ImagesWithKeys", menuName = "ScriptableObjects/Images With Keys")]
    public class ImagesWithKeysScriptableObject : ScriptableObject
    {
        #region Variables

        /// <summary>
        /// Reserved key for the default entry; StoreNewEntry refuses to write an entry with this
        /// key.
        /// </summary>
        public const string IMAGE_PLACEHOLDER_KEY = "category.imageName";
        public const string FIRST_GROUP_NAME = "GARDEREL";

        /// <summary>
        /// Every lookup and write uses this name; it must equal a GroupName exactly
        /// (case-sensitive) to find anything.
        /// </summary>
        public string CurrentGroup;
        public GroupImageWithKeyModel[] GroupImagesWithKeys;
        /// <summary>
        /// Filled by LoadAllComponents; being private, Unity does not serialize it, so it is empty
        /// again after the asset reloads.
        /// </summary>
        private GARDEREL_Image[] _allGARDERELImages;

        #endregion

        #region UnityMethods
        private void OnEnable()
        {
            // Seeds the default group when the asset loads with no usable first group, so a
            // freshly created asset starts with the placeholder entry.
            if (GroupImagesWithKeys == null || GroupImagesWithKeys.Length < 1 || GroupImagesWithKeys[0].ImagesWithKeys == null || GroupImagesWithKeys[0].ImagesWithKeys.Length < 1)
            {
                InitializeKeys();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Caches every loaded GARDEREL_Image in the scene. The update methods walk this cache
        /// rather than searching again.
        /// </summary>
        public void LoadAllComponents()
        {
            _allGARDERELImages = FindObjectsOfType<GARDEREL_Image>();
        }

        public void ValuesGotChanged()
        {
            LoadAllComponents();
            UpdateAllKeyUsers();
        }

        public void GroupNameGotChanged()
        {
            LoadAllComponents();
            // The refocus flag reaches only the last cached component; see UpdateAllKeyUsers.
            UpdateAllKeyUsers(refocusUpdate: true);
        }
        public void StoreNewEntry(ImageWithKeyModel model)
        {
            // The placeholder entry cannot be replaced here; the comparison is case-sensitive.
            if (model.Key.Equals(IMAGE_PLACEHOLDER_KEY))
            {
                Debug.LogWarning("IMAGES KEYS || Cannot overwrite default value");
                return;
            }
            if (GroupImagesWithKeys == null || GroupImagesWithKeys.Length == 0 ||
                GroupImagesWithKeys[0].ImagesWithKeys == null || GroupImagesWithKeys[0].ImagesWithKeys.Length == 0)
            {
                InitializeKeys();
            }
            // checkingExistence suppresses the missing-key warning, since a miss here just selects
            // the append branch.
            bool existingItem = GetModelUsingKey(model.Key, checkingExistence: true) != null;
            if (existingItem)
            {
                Debug.LogWarning($"IMAGES KEYS || You are overwriting an existing item, key: {{ {model.Key} }}");
                // Update the current
                for (int i = 0; i < GroupImagesWithKeys.Length; i++)
                {
                    var group = GroupImagesWithKeys[i];
                    // Every group named CurrentGroup is scanned; break only leaves the inner loop,
                    // so the first matching entry in each such group is replaced.
                    if (group != null && group.GroupName.Equals(CurrentGroup) && group.ImagesWithKeys != null && group.ImagesWithKeys.Length > 0)
                    {
                        for (int j = 0; j < group.ImagesWithKeys.Length; j++)
                        {
                            var entry = group.ImagesWithKeys[j];
                            if (entry != null && entry.Key.Equals(model.Key))
                            {
                                GroupImagesWithKeys[i].ImagesWithKeys[j] = model;
                                break;
                            }
                        }
                    }
                }
                // Only overwrites refresh scene components; a newly appended key is not pushed to
                // them by this method.
                UpdateKeyUsersWithKey(model.Key);
            }
            else
            {
                bool entered = false;
                // Append a new current
                for (int i = 0; i < GroupImagesWithKeys.Length; i++)
                {
                    var group = GroupImagesWithKeys[i];
                    if (group != null && group.GroupName.Equals(CurrentGroup))
                    {
                        entered = true;
                        ImageWithKeyModel[] tempEntries = null;
                        int index = 0;
                        if (group.ImagesWithKeys == null)
                        {
                            tempEntries = new ImageWithKeyModel[1];
                        }
                        else
                        {
                            // Arrays cannot grow, so one with an extra slot is built: a group
                            // holding 2 entries gets a 3-slot array, with the old entries at 0 and
                            // 1 and the model at index 2.
                            tempEntries = new ImageWithKeyModel[group.ImagesWithKeys.Length + 1];
                            group.ImagesWithKeys.CopyTo(tempEntries, 0);
                            index = group.ImagesWithKeys.Length;
                        }
                        tempEntries[index] = model;
                        // The group's array reference is replaced, so code still holding the old
                        // array does not see the new entry.
                        GroupImagesWithKeys[i].ImagesWithKeys = tempEntries;
                    }
                }
                // No group named CurrentGroup exists, so the model is not stored anywhere.
                if (!entered)
                {
                    Debug.LogWarning($"IMAGES KEYS || The current Group does not have an entry, group: {{ {CurrentGroup} }}");
                }
            }
        }

        public ImageWithKeyModel GetPlaceholderEntry()
        {
            return GetModelUsingKey(IMAGE_PLACEHOLDER_KEY);
        }

        public ImageWithKeyModel GetModelUsingKey(string key, bool checkingExistence = false)
        {
            // This reset replaces the entire group array, discarding every other group, whenever
            // the first group has no entries.
            if (GroupImagesWithKeys == null || GroupImagesWithKeys.Length == 0 ||
                GroupImagesWithKeys[0].ImagesWithKeys == null || GroupImagesWithKeys[0].ImagesWithKeys.Length == 0)
            {
                InitializeKeys();
            }
            for (int i = 0; i < GroupImagesWithKeys.Length; i++)
            {
                var group = GroupImagesWithKeys[i];
                // A group with the right name but no entries is skipped, and the search moves on
                // to later groups.
                if (group != null && group.GroupName.Equals(CurrentGroup) && group.ImagesWithKeys != null && group.ImagesWithKeys.Length > 0)
                {
                    for (int j = 0; j < group.ImagesWithKeys.Length; j++)
                    {
                        var entry = group.ImagesWithKeys[j];
                        if (entry != null && entry.Key.Equals(key))
                        {
                            return entry;
                        }
                    }
                    break; // We found the group, so there is no need for us to proceed
                }
            }
            // Null comes back both when the key is absent and when no non-empty group named
            // CurrentGroup exists.
            if (!checkingExistence)
            {
                Debug.LogWarning($"IMAGES KEYS || No Entry Exists With Key: {{ {key} }} " +
                                 $" -- In Group: {{ {CurrentGroup} }}");
            }
            return null;
        }
        private void UpdateAllKeyUsers(bool refocusUpdate = false)
        {
            // Callers rebuild the cache just before this, so an empty cache means no components
            // were found and there is nothing to update.
            if (_allGARDERELImages == null || _allGARDERELImages.Length == 0)
            {
                LoadAllComponents();
                return;
            }
            for (int i = 0; i < _allGARDERELImages.Length; i++)
            {
                var comp = _allGARDERELImages[i];
                if (comp != null && !comp.UseLocalValuesNotKeys)
                {
                    // Only the last component in the cache gets refocusUpdate true, with an empty
                    // callback; with three cached components, only index 2 gets that call.
                    if (refocusUpdate && i == _allGARDERELImages.Length - 1)
                    {
                        comp.UpdateValue(GetModelUsingKey(comp.Key), refocusUpdate: true, callback: () =>
                        {
                        });
                    }
                    else
                    {
                        comp.UpdateValue(GetModelUsingKey(comp.Key));
                    }
                }
            }
        }

        private void UpdateKeyUsersWithKey(string key)
        {
            if (_allGARDERELImages == null || _allGARDERELImages.Length == 0)
            {
                LoadAllComponents();
            }
            // Looked up once and shared by every matching component; a missing key hands them
            // null.
            var entry = GetModelUsingKey(key);
            for (int i = 0; i < _allGARDERELImages.Length; i++)
            {
                var comp = _allGARDERELImages[i];
                if (comp != null && !comp.UseLocalValuesNotKeys && comp.Key.Equals(key))
                {
                    comp.UpdateValue(entry);
                }
            }
        }

        private void InitializeKeys()
        {
            // Builds one group named FIRST_GROUP_NAME holding only the placeholder entry with a
            // fixed tint.
            GroupImagesWithKeys = new GroupImageWithKeyModel[]
            {
                new GroupImageWithKeyModel {
                    GroupName = FIRST_GROUP_NAME,
                    ImagesWithKeys = new ImageWithKeyModel[] {
                        new ImageWithKeyModel{
                            Key = IMAGE_PLACEHOLDER_KEY,
                            ColorToUse = new Color(0.95f, 0.5f, 1f, 1f)
                        }
                    }
                }
            };
        }
        #endregion
    }

    [Serializable]
    public class GroupImageWithKeyModel
    {
        public string GroupName;
        public ImageWithKeyModel[] ImagesWithKeys;
    }

    [Serializable]
    public class ImageWithKeyModel
    {
        /// <summary>
        /// New entries default to the placeholder key, which StoreNewEntry rejects, so a real key
        /// must be set before storing.
        /// </summary>
        public string Key = ImagesWithKeysScriptableObject.IMAGE_PLACEHOLDER_KEY;
        public Sprite ImageToUse;
        public Color ColorToUse = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Unity's serializer does not store delegate fields, so this callback exists only in
        /// memory and is not saved with the asset.
        /// </summary>
        public Action OnRemoveCallback;
    }
}
