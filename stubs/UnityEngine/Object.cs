// Stand-in for the Unity engine's objects: Object, GameObject, the components, Transform and
// RectTransform, with Instantiate and Destroy as Unity does them. Only what something calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No == operator is defined here, so a destroyed object still compares unequal to null, unlike
    /// Unity, whose Object reports a destroyed object as equal to null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original as GameObject ?? ((Component)(Object)original).gameObject, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.GetValue(from)))
                                f.SetValue(pair.Value, Copy(f.GetValue(from), map));
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var b in copy.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Awake(b);
            return (T)map[original];
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name, g.transform is RectTransform) { tag = g.tag, active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            foreach (var comp in g.components.Skip(1)) map[comp] = c.Attach((Component)Activator.CreateInstance(comp.GetType()));
            foreach (var child in g.transform.children) Clone(child.gameObject, map).transform.SetParent(c.transform, false);
            return c;
        }

        /// <summary>
        /// Fields holding instances of other plain classes fail this test and keep the clone's
        /// constructor value, unlike Unity, which also copies fields of Serializable classes into
        /// the clone.
        /// </summary>
        static bool Serialized(object v) => v is null or string or Object || v.GetType().IsValueType || v is Array { Rank: 1 } || v is IList && v.GetType().IsGenericType;

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Material m: return m.Clone();
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Copy(e, map));
                    return list;
                default: return v;
            }
        }

        public static void Destroy(Object obj) { if (obj != null) Engine.destroying.Add(obj); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, bool ui = false)
        {
            this.name = name;
            Attach(ui ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.prefab;
        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable is called, unlike Unity's
        /// SetActive.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            c.Added();
            if (c is MonoBehaviour b) Engine.Awake(b);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive) =>
            includeInactive || activeInHierarchy
                ? transform.children.SelectMany(c => c.gameObject.Tree(includeInactive)).Prepend(this)
                : Enumerable.Empty<GameObject>();

        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            return Engine.Scene().FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, path));
        }

        static bool Matches(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i]) return false;
            return true;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            var size = type == PrimitiveType.Capsule ? new Vector3(1, 2, 1) : Vector3.one;
            // The mesh gets only the points Bounds.Corners gives for the primitive's size, not
            // Unity's full triangulated mesh, so little beyond its bounds matches the real
            // primitive.
            g.AddComponent<MeshFilter>().mesh = new Mesh { vertices = Bounds.Corners(Vector3.zero, size).ToArray() };
            g.AddComponent<MeshRenderer>();
            g.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : type == PrimitiveType.Cube ? typeof(BoxCollider) : typeof(CapsuleCollider));
            return g;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cube }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        internal virtual void Added() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }
    }

    public class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal bool done;
        object wait;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => frame < Engine.frameCount && !(wait is AsyncOperation { isDone: false } || wait is Coroutine { done: false });

        internal void Step()
        {
            try
            {
                while (stack.Count > 0)
                {
                    if (!stack.Peek().MoveNext()) stack.Pop();
                    else if (stack.Peek().Current is IEnumerator nested) stack.Push(nested);
                    else
                    {
                        wait = stack.Peek().Current;
                        frame = Engine.frameCount;
                        return;
                    }
                }
            }
            catch (Exception e) { Engine.Log(e); }
            done = true;
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var (p, r, s) = (position, rotation, lossyScale);
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = p;
            rotation = r;
            localScale = parent == null ? s : new Vector3(s.x / parent.lossyScale.x, s.y / parent.lossyScale.y, s.z / parent.lossyScale.z);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent == null ? q : parent.TransformPoint(q);
        }

        /// <summary>
        /// This is internal here, so scripts cannot call it, though Unity's Transform offers
        /// InverseTransformPoint publicly.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here, unlike Unity, whose attribute keeps it in its tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) => menuItem = itemName;
    }
}
