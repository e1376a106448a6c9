// Stand-in for Unity's UnityEngine.Resources, AssetBundle, Sprite and Font (plain; only the members this
// project calls). Assets are files: a .png is a Sprite, a .json an asset whose "$type" names its class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public static class Resources
    {
        // this keeps loaded assets, so two loads of a path give the same object, as in Unity.
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // this reads Application.dataPath/Resources/path.png or .json; null when neither is there.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (File.Exists(file + ".png"))
            {
                asset = new Sprite { name = Path.GetFileName(path) };
            }
            else if (File.Exists(file + ".json"))
            {
                asset = ReadAsset(JObject.Parse(File.ReadAllText(file + ".json")), Path.GetFileName(path));
            }
            if (asset != null)
            {
                loaded[path] = asset;
            }
            return asset;
        }

        internal static void ClearCache()
        {
            loaded.Clear();
        }

        // this makes the asset that "$type" names (a Sprite, or a ScriptableObject with its fields read).
        internal static Object ReadAsset(JObject data, string name)
        {
            string typeName = (string)data["$type"];
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            if (type == typeof(Sprite))
            {
                return new Sprite { name = name };
            }
            data.Remove("$type");
            return ScriptableObject.Make(type, data.ToString(), name);
        }
    }

    public class AssetBundle : Object
    {
        Object[] assets;

        // this reads a bundle: one JSON object whose members are its assets, by name.
        public static AssetBundle FromBytes(string name, byte[] data)
        {
            JObject members = JObject.Parse(Encoding.UTF8.GetString(data));
            return new AssetBundle
            {
                name = name,
                assets = members.Properties().Select(p => Resources.ReadAsset((JObject)p.Value, p.Name)).ToArray(),
            };
        }

        public Object[] LoadAllAssets()
        {
            return assets.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return assets.OfType<T>().FirstOrDefault(a => a.name == name);
        }
    }
}
