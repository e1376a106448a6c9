// Stand-in for Unity's UnityEngine.Transform and RectTransform (plain; positions add up along the
// parents, no rotation or scale math; only the members this project calls).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // these are kept as they are set (no rotation maths); Instantiate copies them.
        [field: SerializeField] public Vector3 localPosition { get; set; }
        [field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;
        [field: SerializeField] public Vector3 eulerAngles { get; set; }
        [field: SerializeField] public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parent == null ? this : parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // this moves the object under a new parent; Awake/OnEnable or OnDisable run if that changes
        // whether it is active in the hierarchy.
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            StubEngine.HierarchyChanged(gameObject, was);
        }

        // this swaps this Transform for a RectTransform that takes over its place and state.
        internal RectTransform MakeRect()
        {
            if (this is RectTransform rt)
            {
                return rt;
            }
            rt = new RectTransform
            {
                gameObject = gameObject, parentTransform = parentTransform, children = children,
                localPosition = localPosition, localScale = localScale, eulerAngles = eulerAngles, rotation = rotation
            };
            gameObject.components[0] = rt;
            parentTransform?.children.Insert(parentTransform.children.IndexOf(this), rt);
            parentTransform?.children.Remove(this);
            foreach (Transform child in children)
            {
                child.parentTransform = rt;
            }
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 sizeDelta { get; set; }

        // this is the local position's x and y (anchors and pivot at the centre).
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // this is the rectangle in local space, centred on the pivot.
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        // this fills bottom-left, top-left, top-right, bottom-right in world space.
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 p = position;
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            corners[0] = new Vector3(p.x - w, p.y - h, p.z);
            corners[1] = new Vector3(p.x - w, p.y + h, p.z);
            corners[2] = new Vector3(p.x + w, p.y + h, p.z);
            corners[3] = new Vector3(p.x + w, p.y - h, p.z);
        }
    }
}
