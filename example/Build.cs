using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects as Unity loads them: components are added, then every still-empty
/// serialized field is filled. An engine or DOTween type gets a blank child placeholder named after
/// the field; a project or kit component gets the one on the same object or its parents; a list
/// gets an empty list and a serializable class a new, filled instance. What is left is set by hand.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>Fills the empty fields of every project and kit component in the tree.</summary>
    public static void Fill(GameObject root)
    {
        foreach (Component c in root.GetComponents<Component>())
            if (c is MonoBehaviour && !IsEngine(c.GetType())) FillFields(c, root, "");
        for (int i = 0; i < root.transform.childCount; i++) Fill(root.transform.GetChild(i).gameObject);
    }

    static bool IsEngine(Type t)
    {
        return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("DG.Tweening"));
    }

    static void FillFields(object target, GameObject owner, string prefix)
    {
        foreach (FieldInfo f in Engine.SerializedFields(target.GetType()))
        {
            if (f.GetValue(target) != null && !f.FieldType.IsValueType) continue;
            Type t = f.FieldType;
            string name = prefix + f.Name;
            if (typeof(IList).IsAssignableFrom(t) && !t.IsArray) f.SetValue(target, Activator.CreateInstance(t));
            else if (typeof(Component).IsAssignableFrom(t) && !IsEngine(t)) f.SetValue(target, Parent(owner, t));
            else if (t == typeof(GameObject)) f.SetValue(target, Obj(name, owner.transform));
            else if (t == typeof(Transform)) f.SetValue(target, Obj(name, owner.transform).transform);
            else if (t == typeof(RectTransform)) f.SetValue(target, Obj(name, owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image)).transform);
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(target, Of(Obj(name, owner.transform, t), t));
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(target, Named((UnityEngine.Object)Activator.CreateInstance(t), name));
            else if (t.IsClass && t.IsSerializable && !t.IsArray && t != typeof(string))
            {
                object inner = Activator.CreateInstance(t);
                FillFields(inner, owner, name + ".");
                f.SetValue(target, inner);
            }
        }
    }

    static Component Parent(GameObject owner, Type t)
    {
        for (Transform p = owner.transform; p != null; p = p.parent)
        {
            Component c = Of(p.gameObject, t);
            if (c != null) return c;
        }
        return null;
    }

    static T Named<T>(T o, string name) where T : UnityEngine.Object
    {
        o.name = name;
        return o;
    }

    public static Component Of(GameObject go, Type t)
    {
        return go.GetComponents<Component>().FirstOrDefault(c => t.IsInstanceOfType(c));
    }

    /// <summary>Puts placeholders under the screen they belong to.</summary>
    public static void Nest(GameObject parent, params UnityEngine.Object[] children)
    {
        foreach (UnityEngine.Object o in children)
            (o is GameObject go ? go.transform : ((Component)o).transform).SetParent(parent.transform, false);
    }
}
