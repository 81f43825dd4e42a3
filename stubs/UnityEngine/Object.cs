// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// A plain stand-in of the engine: objects, components and clones; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>The scripts instantiate GameObjects only.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be passed: a component throws InvalidCastException in this
            // stub, whereas Unity clones the component's whole GameObject and returns the matching
            // component on the copy.
            return (T)(Object)Clone.Tree((GameObject)(Object)original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Clone.Tree((GameObject)(Object)original, position, rotation);
        }

        /// <summary>The scripts destroy GameObjects only.</summary>
        public static void Destroy(Object obj)
        {
            // Destruction is immediate here, so the object tests as null at once, whereas Unity
            // destroys it at the end of the current frame. A component passed in throws
            // InvalidCastException, whereas Unity removes just that component.
            if (!IsNull(obj)) ((GameObject)obj).DestroyTree();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = Engine.buildingAssets;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!isAsset) Engine.objects.Add(this);
            foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Activating sends only Awake, and only to behaviours not yet awoken. Unity also sends
            // OnEnable on activation and OnDisable on deactivation, which this stub never does.
            if (value) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.TryAwake(mb);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// The object and its parents are searched here even when they are inactive, whereas
        /// Unity's GetComponentInParent by default skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, -1);
                if (m == null) continue;
                received = true;
                Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("Nothing on " + name + " takes the message " + methodName);
        }

        internal void SetActiveSilently(bool value) { active = value; }

        /// <summary>
        /// No OnDestroy message reaches the behaviours here, unlike Unity, which sends it to each
        /// MonoBehaviour being destroyed.
        /// </summary>
        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError(GetType().Name + " has no coroutine named " + methodName);
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Engine.StartCoroutine(this, methodName, (IEnumerator)m.Invoke(this, args));
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
    }

    /// <summary>Instantiate: clones a GameObject tree with its components; serialized references
    /// inside the original point into the clone, as Unity's serializer does.</summary>
    static class Clone
    {
        public static GameObject Tree(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = Copy(original, null, map);
            root.name = original.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            if (!root.isAsset) Engine.AwakeTree(root);
            return root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            dst.tag = src.tag;
            dst.SetActiveSilently(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = dst;
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) Copy(child.gameObject, dst.transform, map);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Engine.SerializedFields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), map));
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Value(item, map));
                return copy;
            }
            if (v.GetType().IsValueType || v.GetType().IsSerializable)
            {
                object copy = v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
