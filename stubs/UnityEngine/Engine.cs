// Stand-in for Unity's player loop and scene loading (UnityEngine, internal): lifecycle messages by reflection,
// the fixed 1/60 s frame, coroutines, Invoke timers, deferred destroys, scene builders and prefab cloning.
// No rendering, no editor, no additive scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Engine
{
    internal class Timer { public MonoBehaviour owner; public string name; public double due; }

    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Component> live = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<Timer> invokes = new();
    internal static readonly List<(Object o, double due)> doomed = new();
    internal static readonly Dictionary<string, Action> scenes = new();
    internal static readonly Dictionary<string, Object> resources = new();
    internal static string activeScene = "", pendingScene;
    internal static bool building;
    static bool lateFrame;
    const double eps = 1e-6;
    const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static GameObject Root(Object o) => (o as GameObject ?? ((Component)o).go).transform.root.go;

    internal static IEnumerable<GameObject> Scene()
    {
        for (int i = 0; i < objects.Count; i++)
            if (!objects[i].dead && !objects[i].IsAsset) yield return objects[i];
    }

    internal static IEnumerable<Object> Found(Type t)
    {
        if (t == typeof(GameObject)) { foreach (var g in Scene()) if (g.activeInHierarchy) yield return g; yield break; }
        for (int i = live.Count - 1; i >= 0; i--) // newest first, as Unity's lookups return them
        {
            var c = live[i];
            if (!c.dead && t.IsInstanceOfType(c) && c.go.activeInHierarchy && !c.go.IsAsset) yield return c;
        }
    }

    // Messages: found by name on the most derived class declaring one (any visibility), 0 or 1 parameter.
    static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();
    internal static void Send(Component c, string msg, object arg = null)
    {
        var key = (c.GetType(), msg, arg != null);
        if (!methods.TryGetValue(key, out var m))
        {
            for (var k = key.Item1; k != null && m == null; k = k.BaseType)
                foreach (var x in k.GetMethods(All))
                    if (x.Name == msg && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (arg != null ? 1 : 0)) { m = x; break; }
            methods[key] = m;
        }
        if (m == null) return;
        try
        {
            var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Awake and Update included. Unity runs Start that way, but its documentation says
            // Awake cannot act as a coroutine.
            if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        }
        catch (Exception e) { Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e); }
    }

    // Lifecycle: Awake once the object is first active in the hierarchy, then OnEnable/OnDisable on changes.
    internal static void Refresh(Component c)
    {
        if (building || c.dead || c.go.IsAsset) return;
        bool act = c.go.activeInHierarchy;
        if (!act && c is MonoBehaviour mb) StopCoroutines(mb);
        if (!c.awoken)
        {
            if (!act) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c.dead) return;
        }
        bool on = c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        if (on == c.on) return;
        c.on = on;
        Send(c, on ? "OnEnable" : "OnDisable");
    }

    internal static void RefreshTree(GameObject g)
    {
        if (building || g.dead || g.IsAsset) return;
        var l = new List<Component>();
        Collect(g, l);
        foreach (var c in l) Refresh(c);
    }
    static void Collect(GameObject g, List<Component> l)
    {
        l.AddRange(g.comps);
        foreach (var k in g.transform.kids) Collect(k.go, l);
    }

    internal static void StopCoroutines(MonoBehaviour mb)
    {
        foreach (var co in coroutines) if (co.owner == mb) co.done = true;
    }

    internal static void Advance(Coroutine co)
    {
        while (!co.done)
        {
            var top = co.stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); co.done = true; return; }
            if (!more)
            {
                co.stack.Pop();
                co.done = co.stack.Count == 0;
                continue;
            }
            var y = top.Current;
            if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
            co.wait = y; co.frame = Time.frameCount; co.lateYield = lateFrame;
            if (y is WaitForSeconds w) co.due = Time.t + w.seconds;
            return;
        }
    }

    static void Resume(bool late)
    {
        foreach (var co in coroutines.ToArray())
        {
            if (co.done || co.owner.marked) continue;
            object w = co.wait;
            bool ready = late
                ? w is WaitForEndOfFrame && (co.frame < Time.frameCount || !co.lateYield)
                : !(w is WaitForEndOfFrame) && (w is Coroutine other ? other.done
                    : co.frame < Time.frameCount && (!(w is WaitForSeconds) || Time.t + eps >= co.due));
            if (ready) Advance(co);
        }
    }

    static void Phase(string msg)
    {
        foreach (var c in live.ToArray())
            if (c.started && c.on && !c.marked && !c.dead) Send(c, msg);
    }

    // Pending Starts run at the frame's start and again before Update and LateUpdate, for components enabled meanwhile.
    static void Starts()
    {
        foreach (var c in live.ToArray())
            if (!c.started && c.on && !c.marked && !c.dead) { c.started = true; Send(c, "Start"); }
    }

    internal static void Step()
    {
        Time.frameCount++;
        Time.t += Time.deltaTime;
        Time.ut += Time.step;
        Input.down = Input.fresh;
        Input.fresh = new();
        Starts();
        // Here exactly one FixedUpdate and one physics step of Time.deltaTime run per frame while
        // timeScale is above zero. Unity instead runs FixedUpdate zero or more times per frame,
        // stepping by its fixed timestep.
        if (Time.timeScale > 0)
        {
            Phase("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
        }
        Starts();
        Phase("Update");
        Resume(false);
        foreach (var i in invokes.ToArray())
            if (i.due <= Time.t + eps && invokes.Remove(i) && !i.owner.dead) Send(i.owner, i.name);
        Starts();
        Phase("LateUpdate");
        lateFrame = true;
        Resume(true);
        lateFrame = false;
        if (pendingScene != null) { var s = pendingScene; pendingScene = null; Load(s); }
        for (int i = 0; i < doomed.Count; i++)
            if (doomed[i].due <= Time.t + eps) { var o = doomed[i].o; doomed.RemoveAt(i--); Kill(o); }
        Compact();
    }

    static void Compact()
    {
        live.RemoveAll(c => c.dead);
        objects.RemoveAll(g => g.dead);
        coroutines.RemoveAll(c => c.done);
    }

    internal static void Destroy(Object o, float t)
    {
        if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
        if (t <= 0) Mark(o);
        doomed.Add((o, Time.t + t));
    }
    static void Mark(Object o)
    {
        o.marked = true;
        if (!(o is GameObject g)) return;
        foreach (var c in g.comps) c.marked = true;
        foreach (var k in g.transform.kids) Mark(k.go);
    }

    internal static void Kill(Object o)
    {
        if (o.dead || o is Transform) return;
        if (o is GameObject g)
        {
            g.marked = true;
            foreach (var c in g.comps.ToArray()) Kill(c);
            foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
            g.transform.parent?.kids.Remove(g.transform);
            g.transform.dead = g.dead = true;
        }
        else if (o is Component c)
        {
            c.marked = true;
            if (c.on) { c.on = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.dead = true;
            c.go.comps.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == mb); }
        }
        else o.dead = true;
    }

    internal static void Load(string name)
    {
        if (!scenes.TryGetValue(name, out var build))
        {
            Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return;
        }
        Clear();
        activeScene = name;
        StandIn.Emit("scene: " + name);
        building = true;
        try { build(); }
        finally { building = false; }
        foreach (var c in live.ToArray()) Refresh(c);
    }

    internal static void Clear()
    {
        foreach (var g in objects.ToArray())
            if (!g.dead && g.transform.parent == null && !g.asset) Kill(g);
        Compact();
    }

    // Instantiate: clone the hierarchy, then copy serialized fields with references into it remapped.
    internal static Object Clone(Object original, Vector3? pos, Quaternion rot)
    {
        var src = original as GameObject ?? ((Component)original).go;
        var map = new Dictionary<Object, Object>();
        bool was = building;
        building = true;
        GameObject root;
        try
        {
            root = CloneGo(src, null, map);
            foreach (var kv in map) if (kv.Key is Component a) CopyFields(a, kv.Value, map);
        }
        finally { building = was; }
        root.name = src.name + "(Clone)";
        if (pos != null) { root.transform.localPosition = pos.Value; root.transform.localRotation = rot; }
        RefreshTree(root);
        return map[original];
    }

    static GameObject CloneGo(GameObject g, Transform parent, Dictionary<Object, Object> map)
    {
        var n = new GameObject(g.name) { tag = g.tag, isStatic = g.isStatic, active = g.active };
        map[g] = n;
        if (parent != null) n.transform.SetParentRaw(parent);
        foreach (var c in g.comps)
        {
            if (c is Transform) { if (c is RectTransform) n.AddComponent(typeof(RectTransform)); map[c] = n.transform; }
            else { var d = (Component)Activator.CreateInstance(c.GetType(), true); n.Attach(d); map[c] = d; }
        }
        foreach (var k in g.transform.kids) CloneGo(k.go, n.transform, map);
        return n;
    }

    // Unity's serialization rule: public or [SerializeField] instance fields of serializable types.
    static readonly Dictionary<Type, List<FieldInfo>> fields = new();
    internal static List<FieldInfo> Fields(Type t)
    {
        if (fields.TryGetValue(t, out var l)) return l;
        l = new List<FieldInfo>();
        for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
        {
            int at = 0;
            foreach (var f in k.GetFields(All))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Ser(f.FieldType))
                    l.Insert(at++, f);
        }
        return fields[t] = l;
    }
    internal static bool Ser(Type t)
    {
        if (t.IsArray) return t.GetArrayRank() == 1 && Ser(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Ser(t.GetGenericArguments()[0]);
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEvent(t)
            || !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)) && !(t.Namespace ?? "").StartsWith("System");
    }
    static bool IsEvent(Type t)
    {
        for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
        return false;
    }

    static void CopyFields(object a, object b, Dictionary<Object, Object> map)
    {
        foreach (var f in Fields(a.GetType())) f.SetValue(b, Copy(f.GetValue(a), f.FieldType, map));
    }
    static object Copy(object v, Type t, Dictionary<Object, Object> map)
    {
        if (IsEvent(t)) { var et = v?.GetType() ?? t; return et.IsAbstract ? null : Activator.CreateInstance(et); }
        if (v == null) return null;
        if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
        var vt = v.GetType();
        if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
        if (v is Array a)
        {
            var r = Array.CreateInstance(vt.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), vt.GetElementType(), map), i);
            return r;
        }
        if (v is IList l)
        {
            var r = (IList)Activator.CreateInstance(vt);
            foreach (var e in l) r.Add(Copy(e, vt.GetGenericArguments()[0], map));
            return r;
        }
        if (vt.IsValueType) { if (vt.Namespace != "UnityEngine") CopyFields(v, v, map); return v; }
        var n = Activator.CreateInstance(vt, true);
        CopyFields(v, n, map);
        return n;
    }

    // What Unity's scene loading gives a new component: "" for strings, empty arrays, instances of plain classes.
    internal static void Defaults(object o, int depth)
    {
        if (depth > 7) return;
        foreach (var f in Fields(o.GetType()))
        {
            var t = f.FieldType;
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
            var v = f.GetValue(o);
            if (v == null)
            {
                v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(t, true) : null;
                f.SetValue(o, v);
            }
            if (v != null && !(v is string) && !(v is IEnumerable) && !IsEvent(t)) Defaults(v, depth + 1);
        }
    }
}
