// Stand-in for Unity's UnityEngine.GameObject (plain; only the members this project calls).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // this holds the components in the order they were added; the Transform is always first.
        internal readonly List<Component> components = new List<Component>();
        // this is set by DontDestroyOnLoad on a root object.
        internal bool keepOnLoad;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            StubEngine.objects.Add(this);
        }

        public int layer { get; set; }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // this runs Awake/OnEnable or OnDisable when the object's state in the hierarchy changes.
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            StubEngine.HierarchyChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // this adds the components that [RequireComponent] asks for first, then the component itself.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.required) == null)
                {
                    AddComponent(req.required);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? transform.MakeRect() : transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.Fill(c);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                StubEngine.Enable(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        // this lists the components of this object and its descendants, depth first.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive, true);
            return found.ToArray();
        }

        // this object is searched as it is; below it, an object set inactive hides itself and its children.
        void Collect<T>(List<T> found, bool includeInactive, bool start)
        {
            if (!includeInactive && !start && !activeSelf)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive, false);
            }
        }

        // this finds the component on this object or its nearest ancestor.
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null && (includeInactive || t.gameObject.activeInHierarchy))
                {
                    return found;
                }
            }
            return default;
        }
    }
}
