// Stand-in for the Unity engine (UnityEngine): objects, components and the transform hierarchy,
// written from the calls that the project's scripts make. Scale does not pass on to children.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Copies the object with its children and components, then places the copy.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)".
            GameObject copy = original.Copy();
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes a GameObject and its children out of the scene; other objects are left alone.</summary>
        public static void Destroy(Object obj)
        {
            // This takes effect at once, unlike Unity, which destroys the object after the current
            // Update loop.
            if (obj is GameObject gameObject)
            {
                gameObject.destroyed = true;
                gameObject.transform.parent = null;
            }
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        internal bool InScene => !destroyed && (transform.parent == null || transform.parent.gameObject.InScene);

        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            // No Awake or OnEnable is called here, unlike Unity, which calls them as the component
            // is added to an active object.
            if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
            return component;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1)) copy.Attach(component.Clone());
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>Setting the parent keeps the local pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unlike Unity, whose parent setter keeps the world pose.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Turns by Euler angles in local space.</summary>
        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
    }
}
