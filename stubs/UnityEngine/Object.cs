// Stand-in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour and
// Transform, written from the calls the game's scripts make. Engine.cs runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Instantiate(original, position, rotation);

        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Engine.destroyQueue.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => live;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool refresh)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
            if (refresh) Engine.Refresh(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Engine.Attach(this, c);
            Engine.Wake(this, c);
            return c;
        }

        internal void SetActiveSilently() => activeSelf = false;

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && Engine.Call(mb, methodName, value)) received = true;
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact match on a live object's name is found here; Unity's GameObject.Find also
        /// reads a name containing '/' as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => o.live && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
    }

    public sealed class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Link(value);
                position = p;
                rotation = r;
                Engine.Refresh(gameObject);
            }
        }

        internal void Link(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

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

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public void Translate(Vector3 v) => position += rotation * v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => localRotation = Normalize(localRotation * Quaternion.Euler(eulers));
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        /// <summary>
        /// Only direct children with exactly this name match here, while Unity's FindChild, like
        /// Transform.Find, also takes a '/'-separated path to search deeper.
        /// </summary>
        public Transform FindChild(string childName) => children.Find(c => c.name == childName);
        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        static Quaternion Normalize(Quaternion q)
        {
            float m = System.MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
