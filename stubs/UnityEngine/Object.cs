// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a plain replacement so the game's scripts run
// outside the Unity engine. EngineLoop.cs runs their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name { get; set; }
        internal bool isDestroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { EngineLoop.MarkForDestroy(obj); }

        /// <summary>
        /// The rotation argument is ignored, and the clone is always activated even when the
        /// original is inactive. Unity applies the rotation and keeps the original's activeSelf.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            GameObject copy = Cloner.Clone(source);
            copy.transform.position = position;
            copy.SetActive(true);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.GetComponent(original.GetType());
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.objects.ToList())
            {
                if (!go.activeInHierarchy || go.isDestroyed) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool _activeSelf = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        [Obsolete("use SetActive")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// Activating only runs Awake for scripts that have not had it yet. OnEnable and OnDisable
        /// are never sent, whereas Unity sends them on each change.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (activeInHierarchy) EngineLoop.AwakeTree(this);
        }

        /// <summary>Adds a RectTransform in place of the Transform, as a UI object has.</summary>
        public static GameObject CreateUI(string name) { return new GameObject(name, typeof(RectTransform)); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (activeInHierarchy) EngineLoop.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }

        /// <summary>
        /// Unlike Unity's default, this includes components on inactive children and destroyed
        /// components.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.objects)
                if (go.name == name && !go.isDestroyed && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Calls the named method, private ones too, on each MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A missing receiver is skipped silently, whereas Unity's default RequireReceiver
            // option logs an error.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                EngineLoop.Call(() => m.Invoke(mb, args));
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingOn;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            // As in Unity, the routine runs at once up to its first yield.
            if (EngineLoop.Step(c)) EngineLoop.coroutines.Add(c);
            return c;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        /// <summary>
        /// Only the parent's position is added, and the parent's rotation and scale play no part,
        /// unlike in Unity.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            if (gameObject.activeInHierarchy) EngineLoop.AwakeTree(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Min(index, parent.children.Count), this);
        }

        /// <summary>
        /// Euler angles are summed and each is wrapped by % 360, whatever relativeTo says. Unity
        /// composes the rotation as a quaternion, so the results differ once more than one axis
        /// turns.
        /// </summary>
        public void Rotate(Vector3 angles, Space relativeTo)
        {
            eulerAngles = new Vector3((eulerAngles.x + angles.x) % 360, (eulerAngles.y + angles.y) % 360, (eulerAngles.z + angles.z) % 360);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is centred and sized by sizeDelta alone, as for a centre pivot with matching
        /// anchors. Unity derives it from the anchors and pivot as well.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>
    /// Instantiate's deep copy: the tree with every component's fields; references into the copied
    /// tree point at the copies. Engine components copy all their fields, scripts their public and
    /// [SerializeField] ones, as Unity serializes them.
    /// </summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component original && !(original is Transform)) CopyFields(original, (Component)pair.Value, map);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.transform.GetType());
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localScale = source.transform.localScale;
            t.eulerAngles = source.transform.eulerAngles;
            if (source.transform is RectTransform sr)
            {
                ((RectTransform)t).anchoredPosition = sr.anchoredPosition;
                ((RectTransform)t).sizeDelta = sr.sizeDelta;
            }
            if (parent != null) { copy.SetActive(source.activeSelf); t.SetParent(parent, false); }
            else copy.SetActive(false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                n.name = copy.name;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.Name == "awakened" || f.Name == "started") continue;
                    object value = f.GetValue(from);
                    // Any value that is not a mapped engine object is copied by reference, so a
                    // list or array field in the clone is the same instance as the original's.
                    // Unity's serialization gives the clone its own copy.
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }
    }
}
