// Stand-in for Unity's Component and Behaviour (UnityEngine): lookups hand on to the GameObject; enabled runs
// OnEnable/OnDisable through the stand-in's lifecycle (Engine.Refresh).
using System;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, started, on;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }

    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public Component GetComponentInChildren(Type t) => go.GetComponentInChildren(t);
    public Component GetComponentInChildren(Type t, bool includeInactive) => go.GetComponentInChildren(t, includeInactive);
    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    public Component GetComponentInParent(Type t) => go.GetComponentInParent(t);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;
    public bool enabled
    {
        get => m_Enabled;
        set { if (m_Enabled != value) { m_Enabled = value; Engine.Refresh(this); } }
    }
    public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
}
