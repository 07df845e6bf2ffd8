// A plain stand-in for the Unity engine: objects, components and the transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name { get; set; }

        internal virtual bool alive => true;

        /// <summary>Removes a GameObject and its children from the level at once.</summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }

        /// <summary>Keeps the root of the given object's tree through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // A child's tree root is marked here, whereas Unity accepts only root objects and
            // warns otherwise.
            Transform t = target is Component c ? c.transform : ((GameObject)target).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.kept = true;
        }

        /// <summary>A destroyed object counts as null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive;
            bool bNull = b is null || !b.alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        internal bool destroyed;

        internal bool kept;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag is set that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        internal override bool alive => !destroyed;

        internal IReadOnlyList<Component> Components => components;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // This only sets the flag; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the host's next StartScripts; Unity calls Awake inside AddComponent
            // when the object is active.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Over the active objects of this tree, itself first; T must be a component type.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Interface types throw here; Unity's GetComponentsInChildren accepts them.
            if (!typeof(Component).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException(typeof(T).Name + " is not a component type");
            }
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject obj, List<T> found)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in obj.components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in obj.transform.children)
            {
                Collect(child.gameObject, found);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, unlike Unity, which throws.
            return Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        internal void Remove()
        {
            transform.parent?.children.Remove(transform);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            destroyed = true;
            Host.objects.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool alive => gameObject.alive;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public bool CompareTag(string value) => gameObject.tag == value;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    /// <summary>Scripts; the host calls their private Awake, Start, FixedUpdate, Update, LateUpdate and OnTrigger methods by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal bool started;
    }

    /// <summary>Position and rotation through the parent chain; there is no scale.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;

        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }
    }
}
