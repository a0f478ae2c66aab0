// Stand-in for NGUI's UIRect and UIRect.AnchorPoint: the base of widgets and panels (cached object, parent rect, alpha, corners) and an anchor side.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }


        public AnchorPoint Copy() { return new AnchorPoint { target = target, relative = relative, absolute = absolute }; }
    }

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    // The nearest widget or panel above this one.
    public UIRect parent
    {
        get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; }
    }

    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(transform); } }

    public abstract float alpha { get; set; }

    // Own alpha times the alpha of every widget and panel above.
    public virtual float finalAlpha
    {
        get { var p = parent; return p != null ? p.finalAlpha * alpha : alpha; }
    }

    // Corners in local space, in the order bottom-left, top-left, top-right, bottom-right.
    public abstract Vector3[] localCorners { get; }

    public virtual Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            Matrix4x4 m = transform.localToWorldMatrix;
            for (int i = 0; i < 4; i++) c[i] = m.MultiplyPoint3x4(c[i]);
            return c;
        }
    }

    // Midpoints of the left, top, right and bottom sides, in the space of relativeTo (world when null).
    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        var c = localCorners;
        if (relativeTo != transform)
        {
            Matrix4x4 m = Relative(transform, relativeTo);
            for (int i = 0; i < 4; i++) c[i] = m.MultiplyPoint3x4(c[i]);
        }
        return new[] { (c[0] + c[1]) * 0.5f, (c[1] + c[2]) * 0.5f, (c[2] + c[3]) * 0.5f, (c[0] + c[3]) * 0.5f };
    }

    // The matrix taking points from the local space of 'from' to that of 'to' (world when null), through their nearest common ancestor.
    public static Matrix4x4 Relative(Transform from, Transform to)
    {
        Transform common = null;
        for (var a = from; a != null && common == null; a = a.parent)
            for (var b = to; b != null; b = b.parent)
                if (ReferenceEquals(a, b)) { common = a; break; }
        return ToAncestor(to, common).inverse * ToAncestor(from, common);
    }

    static Matrix4x4 ToAncestor(Transform t, Transform ancestor)
    {
        Matrix4x4 m = Matrix4x4.identity;
        for (; t != null && !ReferenceEquals(t, ancestor); t = t.parent) m = Matrix4x4.TRS(t.localPosition, t.localRotation, t.localScale) * m;
        return m;
    }

    public virtual void ParentHasChanged() { }
}
