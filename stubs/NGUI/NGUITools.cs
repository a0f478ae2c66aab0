// Stand-in for NGUI's helpers NGUITools, NGUIMath and RealTime: adding a prefab under a parent, destruction, activity checks, widget bounds, unscaled time.
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    // Instantiates the prefab under the parent with an identity local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return null;
        var go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A GameObject is detached from its parent at once (so it leaves the layout), then destroyed at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        var go = obj as GameObject;
        if (go != null) go.transform.SetParent(null, true);
        Object.Destroy(obj);
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null) return;
        foreach (var r in go.GetComponentsInChildren<UIRect>(true)) r.ParentHasChanged();
    }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    // Nearest component of the type on the object or its ancestors, whether active or not.
    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            var c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class NGUIMath
{
    // World-space bounds of the enabled widgets under the transform (its position with no size when there are none).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (var w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (var c in w.worldCorners) Grow(ref any, ref min, ref max, c);
        }
        if (!any) return new Bounds(trans.position, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    // Bounds of the enabled widgets under content, in the local space of relativeTo.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (var w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (var c in w.worldCorners) Grow(ref any, ref min, ref max, relativeTo.InverseTransformPoint(c));
        }
        if (!any) return new Bounds(Vector3.zero, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    static void Grow(ref bool any, ref Vector3 min, ref Vector3 max, Vector3 p)
    {
        if (!any) { min = max = p; any = true; return; }
        min = Vector3.Min(min, p);
        max = Vector3.Max(max, p);
    }
}

public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
