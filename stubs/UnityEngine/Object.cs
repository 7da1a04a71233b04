// Stand-in for Unity's Object (UnityEngine): name, destroyed objects compare equal to null, deferred Destroy,
// Instantiate (clones serialized fields, see Engine.Clone), FindObject(s)OfType over the loaded scene. No instance ids.
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    string m_name = "";
    internal bool dead, marked;

    public virtual string name { get => m_name; set => m_name = value; }

    public static implicit operator bool(Object o) => (object)o != null && !o.dead;
    public static bool operator ==(Object a, Object b)
    {
        bool an = !a, bn = !b;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static void Destroy(Object obj) => Destroy(obj, 0);
    public static void Destroy(Object obj, float t) { if (obj) Engine.Destroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (obj) Engine.Kill(obj); }

    public static Object Instantiate(Object original) => Engine.Clone(original, null, Quaternion.identity);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (var o in Engine.Found(typeof(T))) return (T)o;
        return null;
    }
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var r = new List<T>();
        foreach (var o in Engine.Found(typeof(T))) r.Add((T)o);
        return r.ToArray();
    }
}
