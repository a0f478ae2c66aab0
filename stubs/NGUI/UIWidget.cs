// Stand-in for NGUI's UIWidget: a rectangle of width x height around its pivot, with depth, colour/alpha, corners, visibility, anchors and collider sizing.
using UnityEngine;

/// <summary>
/// A rectangle sized by width and height around a pivot, whose anchored edges are recomputed from
/// their targets. Update runs OnAnchor unless it has already run this frame. Base first anchors a
/// target widget that has not yet been anchored this frame, so chained anchors resolve in order.
/// Within one pass, edges that share a target reuse that target's sides. Size changes go through
/// OnSizeChanged, which marks the widget changed and may resize its box collider.
/// </summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public bool autoResizeBoxCollider;
    public UIDrawCall.OnRenderCallback mOnRender;

    protected bool mChanged = true;
    int mAnchorFrame = -1;

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    // Setting the size of a widget anchored on both sides moves its anchors so that the pivot stays in place.
    public int width
    {
        get { return mWidth; }
        set
        {
            value = Mathf.Max(value, minWidth);
            if (value == mWidth) return;
            if (leftAnchor.target != null && rightAnchor.target != null)
            {
                int diff = value - mWidth, a = Mathf.RoundToInt(diff * pivotOffset.x);
                leftAnchor.absolute -= a;
                rightAnchor.absolute += diff - a;
            }
            mWidth = value;
            OnSizeChanged();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            value = Mathf.Max(value, minHeight);
            if (value == mHeight) return;
            if (bottomAnchor.target != null && topAnchor.target != null)
            {
                int diff = value - mHeight, a = Mathf.RoundToInt(diff * pivotOffset.y);
                bottomAnchor.absolute -= a;
                topAnchor.absolute += diff - a;
            }
            mHeight = value;
            OnSizeChanged();
        }
    }

    /// <summary>
    /// This stub only stores the depth, whereas NGUI's widget also re-sorts itself within its panel
    /// when the depth changes.
    /// </summary>
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; MarkAsChanged(); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public float aspectRatio { get { return mHeight != 0 ? (float)mWidth / mHeight : 1f; } }
    public virtual Material material { get { return null; } set { } }
    public virtual Texture mainTexture { get { var m = material; return m != null ? m.mainTexture : null; } set { } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(transform); } }

    public Vector2 pivotOffset
    {
        get
        {
            var p = mPivot;
            float x = (p == Pivot.TopLeft || p == Pivot.Left || p == Pivot.BottomLeft) ? 0f : (p == Pivot.TopRight || p == Pivot.Right || p == Pivot.BottomRight) ? 1f : 0.5f;
            float y = (p == Pivot.BottomLeft || p == Pivot.Bottom || p == Pivot.BottomRight) ? 0f : (p == Pivot.TopLeft || p == Pivot.Top || p == Pivot.TopRight) ? 1f : 0.5f;
            return new Vector2(x, y);
        }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    // Enabled and active, not faded out (own alpha times its parents'), and inside the clip region of every clipping panel above.
    public bool isVisible
    {
        get
        {
            if (!NGUITools.GetActive(this) || finalAlpha < 0.001f) return false;
            var p = panel;
            return p == null || p.IsVisible(this);
        }
    }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>
    /// Here this only raises the flag, which LateUpdate clears each frame, whereas NGUI's widget
    /// also tells its panel to rebuild its draw calls.
    /// </summary>
    public virtual void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect()
    {
        var t = transform;
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    // Sizes the BoxCollider on this object to the widget's rectangle.
    public void ResizeCollider()
    {
        if (!NGUITools.GetActive(this)) return;
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        var c = localCorners;
        box.center = Vector3.Lerp(c[0], c[2], 0.5f);
        box.size = c[2] - c[0];
    }

    protected virtual void OnSizeChanged()
    {
        MarkAsChanged();
        if (autoResizeBoxCollider) ResizeCollider();
    }

    #region Anchors

    // Places the widget's rectangle (x, y its bottom-left corner in the parent's space); anchored edges take new offsets to keep it.
    public void SetRect(float x, float y, float width, float height)
    {
        Vector2 po = pivotOffset;
        var t = transform;
        t.localPosition = new Vector3(Mathf.Lerp(x, x + width, po.x), Mathf.Lerp(y, y + height, po.y), t.localPosition.z);
        mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(width));
        mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(height));
        if (isAnchored)
        {
            Transform par = t.parent, ct = null;
            Vector3[] sides = null;
            if (leftAnchor.target != null) leftAnchor.absolute = Mathf.RoundToInt(x - Base(leftAnchor, par, true, ref ct, ref sides));
            if (rightAnchor.target != null) rightAnchor.absolute = Mathf.RoundToInt(x + width - Base(rightAnchor, par, true, ref ct, ref sides));
            if (bottomAnchor.target != null) bottomAnchor.absolute = Mathf.RoundToInt(y - Base(bottomAnchor, par, false, ref ct, ref sides));
            if (topAnchor.target != null) topAnchor.absolute = Mathf.RoundToInt(y + height - Base(topAnchor, par, false, ref ct, ref sides));
        }
        OnSizeChanged();
    }

    public void ResetAnchors() { mAnchorFrame = -1; }

    public void UpdateAnchors() { if (isAnchored) OnAnchor(); }

    // Each anchored edge sits at relative (0 = target's left/bottom side, 1 = right/top side) of the target plus absolute,
    // in the parent's space; a target without a widget or panel counts as a point. An edge without a target keeps the size.
    void OnAnchor()
    {
        mAnchorFrame = Time.frameCount;
        Transform t = transform, par = t.parent;
        Vector3 pos = t.localPosition;
        Vector2 pvt = pivotOffset;
        Transform cachedTarget = null;
        Vector3[] sides = null;
        bool l = leftAnchor.target != null, r = rightAnchor.target != null, b = bottomAnchor.target != null, tp = topAnchor.target != null;
        float lt = l ? Edge(leftAnchor, par, true, ref cachedTarget, ref sides) : 0f;
        float rt = r ? Edge(rightAnchor, par, true, ref cachedTarget, ref sides) : 0f;
        float bt = b ? Edge(bottomAnchor, par, false, ref cachedTarget, ref sides) : 0f;
        float tt = tp ? Edge(topAnchor, par, false, ref cachedTarget, ref sides) : 0f;
        if (!l && !r) { lt = pos.x - pvt.x * mWidth; rt = lt + mWidth; }
        else if (!l) lt = rt - mWidth;
        else if (!r) rt = lt + mWidth;
        if (!b && !tp) { bt = pos.y - pvt.y * mHeight; tt = bt + mHeight; }
        else if (!b) bt = tt - mHeight;
        else if (!tp) tt = bt + mHeight;

        var np = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
        if (np.x != pos.x || np.y != pos.y) t.localPosition = np;
        int w = Mathf.Max(minWidth, Mathf.RoundToInt(rt - lt)), h = Mathf.Max(minHeight, Mathf.RoundToInt(tt - bt));
        if (w != mWidth || h != mHeight)
        {
            mWidth = w;
            mHeight = h;
            OnSizeChanged();
        }
    }

    float Edge(AnchorPoint a, Transform par, bool horizontal, ref Transform cachedTarget, ref Vector3[] sides)
    {
        return Base(a, par, horizontal, ref cachedTarget, ref sides) + a.absolute;
    }

    // Where the anchor's relative point of the target lies, before its absolute offset.
    float Base(AnchorPoint a, Transform par, bool horizontal, ref Transform cachedTarget, ref Vector3[] sides)
    {
        if (a.target != cachedTarget)
        {
            cachedTarget = a.target;
            var rect = a.target.GetComponent<UIRect>();
            if (rect == this) rect = null;
            var w = rect as UIWidget;
            if (w != null && w.isAnchored && w.mAnchorFrame != Time.frameCount) w.OnAnchor();
            if (rect != null) sides = rect.GetSides(par);
            else
            {
                Vector3 p = Relative(a.target, par).MultiplyPoint3x4(Vector3.zero);
                sides = new[] { p, p, p, p };
            }
        }
        return horizontal ? Mathf.LerpUnclamped(sides[0].x, sides[2].x, a.relative) : Mathf.LerpUnclamped(sides[3].y, sides[1].y, a.relative);
    }

    #endregion

    protected virtual void Awake()
    {
        // Each copy owns its anchor points (a clone must not share them with its original).
        leftAnchor = leftAnchor != null ? leftAnchor.Copy() : new AnchorPoint(0f);
        rightAnchor = rightAnchor != null ? rightAnchor.Copy() : new AnchorPoint(1f);
        bottomAnchor = bottomAnchor != null ? bottomAnchor.Copy() : new AnchorPoint(0f);
        topAnchor = topAnchor != null ? topAnchor.Copy() : new AnchorPoint(1f);
    }

    protected virtual void Start()
    {
        UpdateAnchors();
        if (autoResizeBoxCollider) ResizeCollider();
    }

    protected virtual void Update()
    {
        if (mAnchorFrame != Time.frameCount && isAnchored) OnAnchor();
    }

    // Stands in for drawing: the render callback gets the widget's material once a frame while it is visible.
    protected virtual void LateUpdate()
    {
        mChanged = false;
        if (mOnRender == null) return;
        var m = material;
        if (m != null && isVisible) mOnRender(m);
    }
}
