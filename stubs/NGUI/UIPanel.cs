// Stand-in for NGUI's UIPanel and UIDrawCall (its clipping modes and render callback): a widget container with depth, alpha and an optional clip region.
using UnityEngine;

public class UIDrawCall
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3 }
    public delegate void OnRenderCallback(Material mat);
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    public Vector2 clipOffset;
    public Texture2D clipTexture;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public UIPanel parentPanel { get { return transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent) : null; } }

    public bool hasClipping { get { return clipping == UIDrawCall.Clipping.SoftClip || clipping == UIDrawCall.Clipping.TextureMask; } }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    // The screen size in the UI root's units.
    public Vector2 GetWindowSize()
    {
        var r = root;
        Vector2 size = NGUITools.screenSize;
        return r != null ? size * r.pixelSizeAdjustment : size;
    }

    // The clip region's size when clipping, else the window size.
    public Vector2 GetViewSize()
    {
        if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return GetWindowSize();
    }

    // The clip region in local space: x, y its centre, z, w its size; without clipping, the screen (centred on the UI root).
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (clipping != UIDrawCall.Clipping.None) return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, size.x, size.y);
            var r = root;
            Vector3 c = r != null ? transform.InverseTransformPoint(r.transform.position) : Vector3.zero;
            return new Vector4(c.x, c.y, size.x, size.y);
        }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    // False when the widget lies wholly outside the clip region of this panel or of a clipping panel above it.
    public bool IsVisible(UIWidget w)
    {
        for (var p = this; p != null; p = p.parentPanel)
        {
            if (!p.hasClipping) continue;
            var pc = p.worldCorners;
            var wc = w.worldCorners;
            float pminX = Mathf.Min(pc[0].x, pc[2].x), pmaxX = Mathf.Max(pc[0].x, pc[2].x);
            float pminY = Mathf.Min(pc[0].y, pc[2].y), pmaxY = Mathf.Max(pc[0].y, pc[2].y);
            float wminX = float.MaxValue, wmaxX = float.MinValue, wminY = float.MaxValue, wmaxY = float.MinValue;
            foreach (var c in wc)
            {
                wminX = Mathf.Min(wminX, c.x); wmaxX = Mathf.Max(wmaxX, c.x);
                wminY = Mathf.Min(wminY, c.y); wmaxY = Mathf.Max(wmaxY, c.y);
            }
            if (wmaxX < pminX || wminX > pmaxX || wmaxY < pminY || wminY > pmaxY) return false;
        }
        return true;
    }
}
