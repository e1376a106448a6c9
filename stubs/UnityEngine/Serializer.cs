// Stand-in for Unity's serializer: which fields it keeps, how it fills a new object's fields, and the
// deep copy that Object.Instantiate makes of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // this lists the fields Unity serializes: public or [SerializeField], not static, readonly or
        // [NonSerialized], of a serializable type (the engine's own types count as serializable).
        internal static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                fields = fieldCache[type] = list.ToArray();
            }
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            bool makeable = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return makeable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false));
        }

        // this is the element type of an array or List<T>, else null.
        static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && ElementType(t) == null && !typeof(Object).IsAssignableFrom(t);
        }

        // this fills null fields as Unity does: "" for a string, an empty list or array, a new instance of a
        // serializable class (and so on inside, to a limited depth); Object references stay null.
        internal static void Fill(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (ElementType(t) != null || (IsPlainClass(t) && depth < 7))
                    {
                        value = Activator.CreateInstance(t, true);
                    }
                    f.SetValue(target, value);
                }
                if (value != null && ElementType(t) != null && IsPlainClass(ElementType(t)))
                {
                    foreach (object item in (IList)value)
                    {
                        if (item != null)
                        {
                            Fill(item, depth + 1);
                        }
                    }
                }
                else if (value != null && IsPlainClass(t))
                {
                    Fill(value, depth + 1);
                }
            }
        }

        // this copies the serializable fields of from onto to; Object references go through map.
        static void CopyFields(object from, object to, Func<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map));
            }
        }

        static object Copy(object value, Func<Object, Object> map)
        {
            if (value is Object o)
            {
                return map(o);
            }
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return copy;
            }
            object result = Activator.CreateInstance(value.GetType(), true);
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    ((IList)result).Add(Copy(item, map));
                }
            }
            else
            {
                CopyFields(value, result, map);
            }
            return result;
        }

        // this copies the GameObject tree of a GameObject or component, with its components' fields;
        // references inside the tree point at the copies. Awake/OnEnable run once it is in place.
        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(source, map);
            root.name = source.name + "(Clone)";
            root.SetActive(false);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                CopyFields(pair.Key, pair.Value, o => map.TryGetValue(o, out Object copy) ? copy : o);
                Fill(pair.Value);
            }
            root.transform.SetParent(parent, false);
            root.SetActive(source.activeSelf);
            return map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = source.transform is RectTransform ? go.transform.MakeRect() : go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform copy = CloneObjects(child.gameObject, map).transform;
                copy.SetParent(go.transform, false);
            }
            return go;
        }
    }
}
