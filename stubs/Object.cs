// Stand-in of the Unity engine: Object, GameObject, Component, Transform and MonoBehaviour,
// written from the calls that src/, the example and the tests make. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // Unity's null rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            return Instantiate(original, source.transform.position, source.transform.rotation);
        }

        // Copies the object with its children and components into the running scene.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = source.CloneTree();
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.AwakeTree();
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }

        // Destroyed at the end of the frame, children too.
        public static void Destroy(Object obj)
        {
            if (obj) EngineHost.pendingDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag and, on activation, runs Awake where still due; Unity also calls
        /// OnEnable or OnDisable on the object's scripts, which this stub never does.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) AwakeTree();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // As Unity's serializer does: serialized GUIStyle, List and [Serializable] fields are never null.
            foreach (FieldInfo f in Serialization.Fields(type))
            {
                Type t = f.FieldType;
                bool made = t == typeof(GUIStyle) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    || (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string));
                if (made && f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(t, true));
            }
            components.Add(c);
            AwakeTree();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T found && !c.destroyed) return found;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// The options argument is ignored and a missing receiver passes silently, unlike Unity,
        /// which logs an error for RequireReceiver when no script has the method.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) EngineHost.Call(mb, methodName);
        }

        /// <summary>
        /// Matches the object's name exactly; Unity also accepts a hierarchy path with '/'
        /// separators here.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy && !go.destroyed) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.objects)
                if (go.tag == tag && go.activeInHierarchy && !go.destroyed) return go;
            return null;
        }

        internal GameObject CloneTree()
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                Serialization.CopyFields(c, n);
                copy.components.Add(n);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.CloneTree().transform.parent = copy.transform;
            return copy;
        }

        // Calls Awake once on each component of an active object in the running scene.
        internal void AwakeTree()
        {
            if (!inScene || !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken)
                {
                    mb.awoken = true;
                    EngineHost.Call(mb, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeTree();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Calls the method after that many seconds of scaled game time.
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.PendingInvoke { target = this, method = methodName, due = Time.time + time });
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;

        /// <summary>
        /// A plain field: changing it neither turns nor moves the children, unlike Unity, where
        /// rotating a parent carries its children round with it.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        // Children move with their parent.
        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// Looks only at direct children by exact name; Unity's Transform.Find also follows a path
        /// such as "a/b" down the hierarchy.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children) if (child.name == childName) return child;
            return null;
        }

        public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }

    // What Unity's serializer copies when it instantiates: public or [SerializeField] fields that
    // are not [NonSerialized]; engine components keep all their state.
    static class Serialization
    {
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (Type t = type; t != typeof(Component) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || (f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly)) yield return f;
        }

        public static void CopyFields(object from, object to)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Clone(f.GetValue(from)));
        }

        static object Clone(object value)
        {
            if (value == null || value is Object || value is string || value.GetType().IsValueType || value is Delegate) return value;
            if (value is IList list)
            {
                IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                if (!(value is Array)) foreach (object item in list) copy.Add(Clone(item));
                return copy;
            }
            object o = RuntimeHelpers.GetUninitializedObject(value.GetType());
            for (Type t = value.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(o, Clone(f.GetValue(value)));
            return o;
        }
    }
}
