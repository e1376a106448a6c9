// Stand-in for Unity's UnityEngine.ScriptableObject (plain; only the members this project calls).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // this makes the object with its serializable fields filled, then runs its OnEnable.
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serializer.Fill(so);
            StubEngine.Call(so, "OnEnable");
            return so;
        }
    }
}
