// Stand-in for Unity's GameObject (UnityEngine): components, activation (SetActive refused during the object's own
// activation or deactivation), tags, Find*. No layers, no SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool active = true, asset, activating;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        Engine.objects.Add(this);
        Attach(new Transform());
        foreach (var t in components) AddComponent(t);
    }

    public Transform transform { get; internal set; }
    public GameObject gameObject => this;
    public string tag { get; set; } = "Untagged";
    public bool isStatic { get; set; }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.go.activeInHierarchy);
    internal bool IsAsset => Engine.Root(this).asset;

    public void SetActive(bool value)
    {
        if (active == value) return;
        // As Unity does, refused while this object's own (de)activation is still sending its messages.
        if (activating) { Debug.LogError("GameObject is already being activated or deactivated."); return; }
        active = value;
        activating = true;
        try { Engine.RefreshTree(this); }
        finally { activating = false; }
    }

    internal void Attach(Component c)
    {
        c.go = this;
        if (c is Transform t) transform = t;
        comps.Add(c);
        Engine.live.Add(c);
    }

    public Component AddComponent(Type componentType)
    {
        foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        if (typeof(Transform).IsAssignableFrom(componentType))
        {
            if (!(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
            return transform;
        }
        var c = (Component)Activator.CreateInstance(componentType, true);
        Attach(c);
        Engine.Defaults(c, 0);
        Engine.Refresh(c);
        return c;
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component GetComponent(Type type)
    {
        foreach (var c in comps) if (!c.dead && type.IsInstanceOfType(c)) return c;
        return null;
    }
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public T[] GetComponents<T>() => Collect<T>(true, true);

    public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
    public Component GetComponentInChildren(Type type, bool includeInactive)
    {
        var all = Gather(type, includeInactive, false);
        return all.Count > 0 ? all[0] : null;
    }
    public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
    public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Gather(type, includeInactive, false).ToArray();
    public T[] GetComponentsInChildren<T>() => Collect<T>(false, false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(includeInactive, false);

    /// <summary>
    /// Inactive objects on the way up are searched too in this stub. Unity's GetComponentInParent
    /// by default returns only components on active GameObjects.
    /// </summary>
    public Component GetComponentInParent(Type type)
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var c = t.go.GetComponent(type);
            if (c != null) return c;
        }
        return null;
    }
    public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

    T[] Collect<T>(bool inactive, bool selfOnly)
    {
        var l = Gather(typeof(T), inactive, selfOnly);
        var r = new T[l.Count];
        for (int i = 0; i < r.Length; i++) r[i] = (T)(object)l[i];
        return r;
    }

    List<Component> Gather(Type type, bool inactive, bool selfOnly, List<Component> into = null)
    {
        into ??= new();
        if (!inactive && !activeInHierarchy) return into;
        foreach (var c in comps) if (!c.dead && type.IsInstanceOfType(c)) into.Add(c);
        if (!selfOnly) foreach (var k in transform.kids) k.go.Gather(type, inactive, false, into);
        return into;
    }

    /// <summary>
    /// This stub compares whole names only. Unity's Find also treats a name containing '/' as a
    /// path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name)
    {
        foreach (var g in Engine.Scene()) if (g.name == name && g.activeInHierarchy) return g;
        return null;
    }
    /// <summary>
    /// A tag that is not defined simply finds nothing in this stub, unlike Unity, which throws for
    /// an undefined tag.
    /// </summary>
    public static GameObject FindWithTag(string tag)
    {
        foreach (var g in Engine.Scene()) if (g.tag == tag && g.activeInHierarchy) return g;
        return null;
    }
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        var r = new List<GameObject>();
        foreach (var g in Engine.Scene()) if (g.tag == tag && g.activeInHierarchy) r.Add(g);
        return r.ToArray();
    }

    internal void Dispatch(string message, object arg)
    {
        if (!activeInHierarchy) return;
        foreach (var c in comps.ToArray()) if (!c.dead && c.awoken) Engine.Send(c, message, arg);
    }
}
