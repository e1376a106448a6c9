// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (plain; only the members this project calls).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        // this is the engine's life-cycle state: Awake done, OnEnable in force, Start done.
        internal bool awoken, live, started;

        // this runs OnEnable or OnDisable when the object is active in the hierarchy.
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        StubEngine.Enable(this);
                    }
                    else
                    {
                        StubEngine.Disable(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // this runs the routine's first step now and the rest while frames run.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StubEngine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            StubEngine.StopCoroutine(routine);
        }
    }
}
