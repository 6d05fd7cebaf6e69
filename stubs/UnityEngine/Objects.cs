// Stand-in for the Unity engine: objects, components, transforms and the Instantiate copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        [NonSerialized] internal bool destroyed, marked;
        public virtual string name { get; set; }

        static Object Alive(Object o) => (object)o == null || o.destroyed ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o) != null;

        /// <summary>Marks the object; it goes at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj != null) { obj.marked = true; Host.sToDestroy.Add(obj); } }

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, false, default, default);

        /// <summary>
        /// Copies the whole hierarchy of original's GameObject: each component is made with its
        /// constructor, then public and [SerializeField] fields are copied, references into the
        /// copied hierarchy pointing at the copies. The copy then wakes up.
        /// </summary>
        static T Copy<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyObject(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            else if (parent == null) { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; }
            Host.Wake(root);
            return (T)map[original];
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.comps)
                if (!(c is Transform))
                {
                    Component copy = go.Add((Component)Activator.CreateInstance(c.GetType(), true), false);
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
            foreach (Transform child in src.transform.children)
                CopyObject(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object copy)) return copy;
            if (value is Array array)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) l.Add(Remap(item, map));
                return l;
            }
            if (value is Events.UnityEvent ev) return ev.Remapped(d => Remap(d, map));
            // Any other object comes back as the same reference, so the original and the copy
            // share it. This covers an instance of a plain [Serializable] class and a Dictionary.
            // Unity instead gives the copy its own instance of a serializable class, and does not
            // copy a Dictionary field at all.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal readonly List<Component> comps = new List<Component>();
        internal bool prefab;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Add(new Transform(), false);
            Host.sObjects.Add(this);
        }

        internal Component Add(Component c, bool wake)
        {
            c.gameObject = this;
            comps.Add(c);
            if (wake) Host.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add((Component)Activator.CreateInstance(typeof(T), true), !prefab);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (!value) Host.Disable(this);
            else if (activeInHierarchy) Host.Wake(this);
        }

        internal IEnumerable<Component> Alive => comps.Where(c => !c.destroyed);
        public T GetComponent<T>() => Alive.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Alive.FirstOrDefault(type.IsInstanceOfType);
        /// <summary>Active objects only, this one first, then its children depth first.</summary>
        public T[] GetComponentsInChildren<T>() => Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.Alive.OfType<T>()).ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// This stub also searches inactive objects, while Unity's GetComponentInParent without
        /// includeInactive returns components on active GameObjects only.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>Active scene objects only.</summary>
        public static GameObject Find(string name) => Host.sObjects.FirstOrDefault(g => !g.destroyed && !g.prefab && g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] GameObject mGameObject;
        public GameObject gameObject { get => mGameObject; internal set => mGameObject = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set { bool was = mEnabled; mEnabled = value; if (!value && this is MonoBehaviour b) b.enableCalled = false; if (value && !was && gameObject != null && gameObject.activeInHierarchy) Host.Wake(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started;
    }

    public class Transform : Component
    {
        [NonSerialized] Transform mParent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => mParent; set => SetParent(value); }

        /// <summary>Keeps the world position, rotation and scale unless worldPositionStays is false.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            mParent?.children.Remove(this);
            mParent = newParent;
            mParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = mParent == null ? scale : Divide(scale, mParent.lossyScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return mParent == null ? local : mParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = mParent == null ? world : mParent.InverseTransformPoint(world);
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>Setting it turns the object about z so its x axis points along the value.</summary>
        public Vector3 right
        {
            get => rotation * Vector3.right;
            // Only the x and y of the value count, and the result is always a pure turn about z;
            // Unity sets the rotation from Vector3.right to the full vector.
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    /// <summary>
    /// It has no anchors, pivot or size here, unlike Unity's RectTransform.
    /// </summary>
    public class RectTransform : Transform { }
}
