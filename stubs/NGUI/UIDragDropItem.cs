// Stand-in for NGUI's UIDragDropItem: an item that a touch picks up (OnPress, OnDragStart), moves (OnDrag) and drops (OnDragEnd),
// with the protected state and virtual handlers that subclasses override.
using System.Collections.Generic;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold, Custom }

    // Items being dragged (a grid leaves them out of its layout).
    public static readonly List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

    public Restriction restriction = Restriction.None;
    public bool interactable = true;
    // Seconds a PressAndHold item must be held before it is picked up.
    public float pressAndHoldDelay = 1f;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UICamera.MouseOrTouch mTouch;
    protected bool mDragging;
    protected bool mPressed;
    protected float mDragStartTime;
    protected UIDragScrollView mDragScrollView;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
    }

    protected virtual void Start()
    {
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!interactable) return;
        if (isPressed)
        {
            if (!mPressed)
            {
                mTouch = UICamera.currentTouch;
                mDragStartTime = RealTime.time + pressAndHoldDelay;
                mPressed = true;
            }
        }
        else if (mPressed && mTouch == UICamera.currentTouch)
        {
            mPressed = false;
            if (!mDragging) mTouch = null;
        }
    }

    // A PressAndHold item is picked up once held long enough.
    protected virtual void Update()
    {
        if (restriction == Restriction.PressAndHold && mPressed && !mDragging && mDragStartTime < RealTime.time) StartDragging();
    }

    protected virtual void OnDragStart()
    {
        if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
        if (restriction == Restriction.Horizontal)
        {
            Vector2 d = mTouch.totalDelta;
            if (Mathf.Abs(d.x) < Mathf.Abs(d.y)) return;
        }
        else if (restriction == Restriction.Vertical)
        {
            Vector2 d = mTouch.totalDelta;
            if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) return;
        }
        else if (restriction == Restriction.PressAndHold || restriction == Restriction.Custom) return;
        StartDragging();
    }

    protected virtual void StartDragging()
    {
        if (!interactable || mDragging) return;
        mDragging = true;
        OnDragDropStart();
        if (mTouch != null) mTouch.dragged = gameObject;
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!interactable || !mDragging || !enabled || mTouch != UICamera.currentTouch) return;
        OnDragDropMove(mRoot != null ? delta * mRoot.pixelSizeAdjustment : delta);
    }

    protected virtual void OnDragEnd()
    {
        if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
        StopDragging(UICamera.hoveredObject);
    }

    public void StopDragging(GameObject go)
    {
        if (mDragging) OnDragDropRelease(go);
    }

    // Picked up: listed as dragged, the drag scroll view and collider are switched off, the parent and root remembered, the grid told to re-lay out.
    protected virtual void OnDragDropStart()
    {
        if (!draggedItems.Contains(this)) draggedItems.Add(this);
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mCollider != null) mCollider.enabled = false;
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        if (mGrid != null) mGrid.repositionNow = true;
    }

    // Follows the touch: delta in UI root units, turned into world units by the root's scale.
    protected virtual void OnDragDropMove(Vector2 delta)
    {
        float s = mRoot != null ? mRoot.transform.lossyScale.x : 1f;
        mTrans.position += new Vector3(delta.x * s, delta.y * s, 0f);
    }

    // Dropped on surface (what lies under the touch, may be null): under the container the surface lies in, else back
    // under the remembered parent; collider on, the drag scroll view on again and unbound from its scroll view, then
    // OnDragDropEnd.
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        if (mCollider != null) mCollider.enabled = true;
        var container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface.transform) : null;
        Transform target = container == null ? mParent : container.reparentTarget != null ? container.reparentTarget : container.transform;
        if (target != null && mTrans.parent != target) mTrans.parent = target;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        if (mDragScrollView != null)
        {
            mDragScrollView.scrollView = null;
            mDragScrollView.enabled = true;
        }
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd() { draggedItems.Remove(this); }

    public static bool IsDragged(GameObject go)
    {
        foreach (var d in draggedItems) if (d != null && d.gameObject == go) return true;
        return false;
    }
}

// Stand-in for NGUI's UIDragDropContainer: a dropped item is put under reparentTarget (else this transform).
public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
