// Stand-in for Unity's Transform and RectTransform (UnityEngine): local pose and a parent/child hierarchy with
// world position/rotation composed from it. RectTransform keeps anchors, pivot and size (no layout). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    [SerializeField] Vector3 m_LocalPosition;
    [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
    [SerializeField] Vector3 m_LocalScale = Vector3.one;
    Transform p;
    internal List<Transform> kids = new();

    public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => p == null ? m_LocalPosition : p.TransformPoint(m_LocalPosition);
        set => m_LocalPosition = p == null ? value : p.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => p == null ? m_LocalRotation : p.rotation * m_LocalRotation;
        set => m_LocalRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    /// <summary>
    /// This stub multiplies scales axis by axis and ignores the parent's rotation. Unity derives
    /// lossyScale from the world matrix, so the results differ under rotated parents with
    /// non-uniform scale.
    /// </summary>
    public Vector3 lossyScale => p == null ? m_LocalScale : Vector3.Scale(p.lossyScale, m_LocalScale);
    public Vector3 forward => rotation * Vector3.forward;
    public Transform root => p == null ? this : p.root;

    public Vector3 TransformPoint(Vector3 v)
    {
        v = m_LocalRotation * Vector3.Scale(m_LocalScale, v) + m_LocalPosition;
        return p == null ? v : p.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 v)
    {
        if (p != null) v = p.InverseTransformPoint(v);
        v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
        return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
    }

    public Transform parent { get => p; set => SetParent(value, true); }
    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        p?.kids.Remove(this);
        p = parent;
        p?.kids.Add(this);
        if (worldPositionStays)
        {
            position = pos; rotation = rot;
            if (p != null) { var s = p.lossyScale; m_LocalScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z); }
        }
        Engine.RefreshTree(go);
    }
    public int childCount => kids.Count;
    /// <summary>
    /// An out-of-range index throws the list's ArgumentOutOfRangeException here. Unity throws its
    /// own exception for a child index out of bounds.
    /// </summary>
    public Transform GetChild(int index) => kids[index];

    public void Rotate(Vector3 eulerAngles) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
    public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
    public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

    // Adding a RectTransform swaps it in for the plain Transform, keeping pose and hierarchy.
    internal void ReplaceWith(Transform r)
    {
        r.m_LocalPosition = m_LocalPosition; r.m_LocalRotation = m_LocalRotation; r.m_LocalScale = m_LocalScale;
        r.p = p; r.kids = kids;
        if (p != null) p.kids[p.kids.IndexOf(this)] = r;
        foreach (var k in kids) k.p = r;
        r.go = go; go.comps[go.comps.IndexOf(this)] = r; go.transform = r;
        Engine.live[Engine.live.IndexOf(this)] = r;
        r.awoken = awoken; dead = true;
    }
    internal void SetParentRaw(Transform parent) { p = parent; p.kids.Add(this); }
}

public class RectTransform : Transform
{
    public enum Axis { Horizontal, Vertical }
    [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
    [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

    public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
    public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
    public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    Vector2 ParentSize => parent is RectTransform r ? r.rect.size : Vector2.zero;
    public Rect rect
    {
        get
        {
            Vector2 ps = ParentSize;
            float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
            return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
        }
    }
    public void SetSizeWithCurrentAnchors(Axis axis, float size)
    {
        Vector2 ps = ParentSize;
        if (axis == Axis.Horizontal) m_SizeDelta.x = size - (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
        else m_SizeDelta.y = size - (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
    }
}
