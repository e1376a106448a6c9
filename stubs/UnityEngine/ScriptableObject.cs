// Stand-in for Unity's UnityEngine.ScriptableObject (plain; only the members this project calls).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Make(typeof(T), "{}", "");
        }

        // this makes the object with its fields read from json and the others filled, then runs its OnEnable.
        internal static ScriptableObject Make(Type type, string json, string name)
        {
            var so = (ScriptableObject)JsonUtility.FromJson(json, type);
            so.name = name;
            StubEngine.Call(so, "OnEnable");
            return so;
        }
    }
}
