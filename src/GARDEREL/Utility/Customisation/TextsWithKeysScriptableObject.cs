/*
 * Stores keyed text entries (a string and a color) in named groups on an asset and pushes them to
 * GARDEREL_Text components in the scene. Lookups and writes only see groups whose name equals
 * CurrentGroup. Whenever the first group is missing or has no entries, the whole group array is
 * rebuilt to one default group holding the placeholder entry; this happens on enable and before
 * lookups or writes. ValuesGotChanged and GroupNameGotChanged rebuild the component cache before
 * updating, while overwriting through StoreNewEntry reuses the cache and reloads it only when
 * empty.
 */
using System;
using UnityEngine;
namespace GARDEREL.Utility.Customisation
{
    [CreateAssetMenu(fileName = "TextsWithKeys", menuName = "ScriptableObjects/Texts with Keys")]
    public class TextsWithKeysScriptableObject : ScriptableObject
    {

        #region Variables

        /// <summary>
        /// Reserved key for the default entry; StoreNewEntry refuses to write an entry with this
        /// key.
        /// </summary>
        public const string TEXT_PLACEHOLDER_KEY = "category.textName";
        public const string FIRST_GROUP_NAME = "GARDEREL";

        /// <summary>
        /// Every lookup and write uses this name; it must equal a GroupName exactly
        /// (case-sensitive) to find anything.
        /// </summary>
        public string CurrentGroup;
        public GroupTextsWithKeysModel[] GroupTextsWithKeys;
        /// <summary>
        /// Filled by LoadAllComponents; being private, Unity does not serialize it, so it is empty
        /// again after the asset reloads.
        /// </summary>
        private GARDEREL_Text[] _allGARDERELTexts;

        #endregion

        #region UnityMethods
        private void OnEnable()
        {
            // Seeds the default group when the asset loads with no usable first group, so a
            // freshly created asset starts with the placeholder entry.
            if (GroupTextsWithKeys == null || GroupTextsWithKeys.Length < 1 || GroupTextsWithKeys[0].TextsWithKeys == null || GroupTextsWithKeys[0].TextsWithKeys.Length < 1)
            {
                InitializeKeys();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Caches every loaded GARDEREL_Text. The update methods use this cache rather than
        /// searching again.
        /// </summary>
        public void LoadAllComponents()
        {
            _allGARDERELTexts = FindObjectsOfType<GARDEREL_Text>();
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
        public void StoreNewEntry(TextsWithKeysModel model)
        {
            // The placeholder entry cannot be replaced here; the comparison is case-sensitive.
            if (model.Key.Equals(TEXT_PLACEHOLDER_KEY))
            {
                Debug.LogWarning("TEXTS KEYS || Cannot overwrite default value");
                return;
            }
            if (GroupTextsWithKeys == null || GroupTextsWithKeys.Length == 0 ||
                GroupTextsWithKeys[0].TextsWithKeys == null || GroupTextsWithKeys[0].TextsWithKeys.Length == 0)
            {
                InitializeKeys();
            }
            // checkingExistence suppresses the missing-key warning, since a miss here just selects
            // the append branch.
            bool existingItem = GetModelUsingKey(model.Key, checkingExistence: true) != null;
            if (existingItem)
            {
                Debug.LogWarning($"TEXTS KEYS || You are overwriting an existing item, key: {{ {model.Key} }}");
                // Update the current
                for (int i = 0; i < GroupTextsWithKeys.Length; i++)
                {
                    var group = GroupTextsWithKeys[i];
                    // Every group named CurrentGroup is scanned; break only leaves the inner loop,
                    // so the first matching entry in each such group is replaced.
                    if (group != null && group.GroupName.Equals(CurrentGroup) && group.TextsWithKeys != null && group.TextsWithKeys.Length > 0)
                    {
                        for (int j = 0; j < group.TextsWithKeys.Length; j++)
                        {
                            var entry = group.TextsWithKeys[j];
                            if (entry != null && entry.Key.Equals(model.Key))
                            {
                                GroupTextsWithKeys[i].TextsWithKeys[j] = model;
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
                for (int i = 0; i < GroupTextsWithKeys.Length; i++)
                {
                    var group = GroupTextsWithKeys[i];
                    if (group != null && group.GroupName.Equals(CurrentGroup))
                    {
                        entered = true;
                        TextsWithKeysModel[] tempEntries = null;
                        int index = 0;
                        if (group.TextsWithKeys == null)
                        {
                            tempEntries = new TextsWithKeysModel[1];
                        }
                        else
                        {
                            // A group holding 2 entries gets a 3-slot array, with the old entries
                            // copied to 0 and 1 and the model placed at index 2.
                            tempEntries = new TextsWithKeysModel[group.TextsWithKeys.Length + 1];
                            group.TextsWithKeys.CopyTo(tempEntries, 0);
                            index = group.TextsWithKeys.Length;
                        }
                        tempEntries[index] = model;
                        // The group's array reference is replaced, so code still holding the old
                        // array does not see the new entry.
                        GroupTextsWithKeys[i].TextsWithKeys = tempEntries;
                    }
                }
                // No group named CurrentGroup exists, so the model is not stored anywhere.
                if (!entered)
                {
                    Debug.LogWarning($"TEXTS KEYS || The current Group does not have an entry, group: {{ {CurrentGroup} }}");
                }
            }
        }

        public TextsWithKeysModel GetPlaceholderEntry()
        {
            return GetModelUsingKey(TEXT_PLACEHOLDER_KEY);
        }

        public TextsWithKeysModel GetModelUsingKey(string key, bool checkingExistence = false)
        {
            // This reset replaces the entire group array, discarding every other group, whenever
            // the first group has no entries.
            if (GroupTextsWithKeys == null || GroupTextsWithKeys.Length == 0 ||
                GroupTextsWithKeys[0].TextsWithKeys == null || GroupTextsWithKeys[0].TextsWithKeys.Length == 0)
            {
                InitializeKeys();
            }
            for (int i = 0; i < GroupTextsWithKeys.Length; i++)
            {
                var group = GroupTextsWithKeys[i];
                // A group with the right name but no entries is skipped, and the search moves on
                // to later groups.
                if (group != null && group.GroupName.Equals(CurrentGroup) && group.TextsWithKeys != null && group.TextsWithKeys.Length > 0)
                {
                    for (int j = 0; j < group.TextsWithKeys.Length; j++)
                    {
                        var entry = group.TextsWithKeys[j];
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
                Debug.LogWarning($"TEXTS KEYS || No Entry Exists With Key: {{ {key} }} " +
                                 $" -- In Group: {{ {CurrentGroup} }}");
            }
            return null;
        }

        private void UpdateAllKeyUsers(bool refocusUpdate = false)
        {
            // Callers rebuild the cache just before this, so an empty cache means no components
            // were found and there is nothing to update.
            if (_allGARDERELTexts == null || _allGARDERELTexts.Length == 0)
            {
                LoadAllComponents();
                return;
            }
            for (int i = 0; i < _allGARDERELTexts.Length; i++)
            {
                var comp = _allGARDERELTexts[i];
                // Components set to use their own local values are left untouched.
                if (comp != null && !comp.UseLocalValuesNotKeys)
                {
                    // Only the last component in the cache gets refocusUpdate true, with an empty
                    // callback; all others get a plain update.
                    if (refocusUpdate && i == _allGARDERELTexts.Length - 1)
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
            if (_allGARDERELTexts == null || _allGARDERELTexts.Length == 0)
            {
                LoadAllComponents();
            }
            // Looked up once and shared by every matching component; a missing key hands them
            // null.
            var entry = GetModelUsingKey(key);
            for (int i = 0; i < _allGARDERELTexts.Length; i++)
            {
                var comp = _allGARDERELTexts[i];
                if (comp != null && !comp.UseLocalValuesNotKeys && comp.Key.Equals(key))
                {
                    comp.UpdateValue(entry);
                }
            }
        }

        private void InitializeKeys()
        {
            // Builds one group named FIRST_GROUP_NAME holding only the placeholder entry in dark
            // grey.
            GroupTextsWithKeys = new GroupTextsWithKeysModel[]
            {
                new GroupTextsWithKeysModel {
                    GroupName = FIRST_GROUP_NAME,
                    TextsWithKeys = new TextsWithKeysModel[] {
                        new TextsWithKeysModel{
                            Key = TEXT_PLACEHOLDER_KEY,
                            ColorToUse = new Color(0.196f,0.196f,0.196f, 1f)
                        }
                    }
                }
            };
        }
        #endregion
    }

    [Serializable]
    public class GroupTextsWithKeysModel
    {
        public string GroupName;
        public TextsWithKeysModel[] TextsWithKeys;
    }

    [Serializable]
    public class TextsWithKeysModel
    {
        /// <summary>
        /// New entries default to the placeholder key, which StoreNewEntry rejects, so a real key
        /// must be set before storing.
        /// </summary>
        public string Key = TextsWithKeysScriptableObject.TEXT_PLACEHOLDER_KEY;
        public string TextValue = "value";
        public Color ColorToUse = new Color(0.196f, 0.196f, 0.196f, 1f);
    }
}
