// Stand-in for Unity's UnityEngine.PlayerPrefs (plain; only the members this project calls): the values
// live in playerprefs.json in Application.persistentDataPath, written on every Set.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string readFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        // this reads the file the first time, and again when persistentDataPath has changed.
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || readFrom != FilePath)
                {
                    readFrom = FilePath;
                    values = File.Exists(readFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(readFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        internal static void ClearCache()
        {
            values = null;
        }
    }
}
