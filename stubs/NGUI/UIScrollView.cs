// Stand-in for NGUI's UIScrollView (Movement) and UIDragScrollView: a clipped panel whose content is dragged, scrolled and kept within its bounds.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public bool restrictWithinPanel = true;
    // Share of the view's size that one unit of Scroll moves the content.
    public float scrollWheelFactor = 1f;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>() ?? gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    // Bounds of the content widgets in the scroll view's local space.
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    // Moves the content; the clip offset moves back so the view stays where it is on screen.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        var p = panel;
        p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    // The move that puts the content within the view along the movable axes: content smaller than the view goes to its
    // left/top edge, larger content may not leave a gap at either edge.
    Vector3 ConstrainOffset()
    {
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        float vminX = cr.x - cr.z * 0.5f, vmaxX = cr.x + cr.z * 0.5f, vminY = cr.y - cr.w * 0.5f, vmaxY = cr.y + cr.w * 0.5f;
        Vector3 o = Vector3.zero;
        if (canMoveHorizontally)
        {
            if (b.size.x <= cr.z) o.x = vminX - b.min.x;
            else if (b.min.x > vminX) o.x = vminX - b.min.x;
            else if (b.max.x < vmaxX) o.x = vmaxX - b.max.x;
        }
        if (canMoveVertically)
        {
            if (b.size.y <= cr.w) o.y = vmaxY - b.max.y;
            else if (b.max.y < vmaxY) o.y = vmaxY - b.max.y;
            else if (b.min.y > vminY) o.y = vminY - b.min.y;
        }
        return o;
    }

    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Vector3 o = ConstrainOffset();
        if (!horizontal) o.x = 0f;
        if (!vertical) o.y = 0f;
        if (o.sqrMagnitude <= 0.0001f) return false;
        MoveRelative(o);
        return true;
    }

    // Shows the start of the content: its left edge (horizontal) and top edge (vertical) at the view's.
    public void ResetPosition()
    {
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        Vector3 o = Vector3.zero;
        if (canMoveHorizontally) o.x = cr.x - cr.z * 0.5f - b.min.x;
        if (canMoveVertically) o.y = cr.y + cr.w * 0.5f - b.max.y;
        if (o != Vector3.zero) MoveRelative(o);
    }

    // Moves the content by delta times scrollWheelFactor of the view's size (a negative delta shows what lies below / to the left),
    // then keeps it within bounds.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || delta == 0f) return;
        Vector4 cr = panel.finalClipRegion;
        Vector3 o = Vector3.zero;
        if (canMoveVertically) o.y = -delta * scrollWheelFactor * cr.w;
        else if (canMoveHorizontally) o.x = -delta * scrollWheelFactor * cr.z;
        MoveRelative(o);
        if (restrictWithinPanel) RestrictWithinBounds(true);
    }

    // A released touch puts the content back within bounds.
    public void Press(bool pressed)
    {
        if (!pressed && restrictWithinPanel) RestrictWithinBounds(false);
    }

    // Moves the content with the current touch's last movement, along the movable axes.
    public void Drag()
    {
        var t = UICamera.currentTouch;
        if (!enabled || !gameObject.activeInHierarchy || t == null) return;
        var cam = UICamera.currentCamera;
        Vector3 world;
        if (cam != null) world = cam.ScreenToWorldPoint(new Vector3(t.pos.x, t.pos.y, 0f)) - cam.ScreenToWorldPoint(new Vector3(t.pos.x - t.delta.x, t.pos.y - t.delta.y, 0f));
        else
        {
            var r = NGUITools.FindInParents<UIRoot>(transform);
            float s = r != null ? r.pixelSizeAdjustment * r.transform.lossyScale.x : 1f;
            world = new Vector3(t.delta.x * s, t.delta.y * s, 0f);
        }
        var par = transform.parent;
        Vector3 local = par != null ? par.InverseTransformPoint(transform.position + world) - transform.localPosition : world;
        if (!canMoveHorizontally) local.x = 0f;
        if (!canMoveVertically) local.y = 0f;
        local.z = 0f;
        MoveRelative(local);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    protected virtual void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
    }

    protected virtual void OnPress(bool pressed)
    {
        if (scrollView && enabled && NGUITools.GetActive(gameObject)) scrollView.Press(pressed);
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this)) scrollView.Drag();
    }
}
