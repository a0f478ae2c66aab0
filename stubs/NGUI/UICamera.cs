// Stand-in for NGUI's UICamera: the event camera component, the current touch, and injected input (press, move, release, click on a GameObject)
// sent as NGUI's messages OnPress(true), OnDragStart, OnDrag(delta), OnDragEnd, OnPress(false), OnClick with SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos, lastPos, delta, totalDelta;
        public GameObject current, pressed, dragged;
        public Camera pressedCam;
        public float pressTime;
        public bool dragStarted;
    }

    // Every UICamera alive, enabled or not.
    public static readonly List<UICamera> list = new List<UICamera>();
    public static MouseOrTouch currentTouch;
    public static bool isDragging;
    public static GameObject hoveredObject;
    public static Camera currentCamera;
    public static UICamera current;
    // Screen pixels a press must move before it becomes a drag.
    public static float dragThreshold = 4f;

    // Layers this camera sends events to (also limited by its Camera's culling mask).
    public int eventReceiverMask = -1;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void Awake() { if (!list.Contains(this)) list.Add(this); }
    void OnDestroy() { list.Remove(this); }

    int Mask { get { var cam = cachedCamera; return eventReceiverMask & (cam != null ? cam.cullingMask : -1); } }
    float Depth { get { var cam = cachedCamera; return cam != null ? cam.depth : 0f; } }

    // The enabled UICamera (highest camera depth first) whose layers include the object's layer.
    public static UICamera FindCameraFor(GameObject go)
    {
        UICamera best = null;
        foreach (var c in list)
        {
            if (c == null || !NGUITools.GetActive(c) || (c.Mask & (1 << go.layer)) == 0) continue;
            if (best == null || c.Depth > best.Depth) best = c;
        }
        return best;
    }

    // Where the object (its widget's centre, else its position) appears on screen, through its event camera or else Camera.main.
    public static Vector2 ScreenPoint(GameObject go)
    {
        var uc = FindCameraFor(go);
        Camera cam = uc != null ? uc.cachedCamera : null;
        if (cam == null) cam = Camera.main;
        if (cam == null) return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector3 world = go.transform.position;
        var w = go.GetComponent<UIWidget>();
        if (w != null) { var c = w.worldCorners; world = Vector3.Lerp(c[0], c[2], 0.5f); }
        Vector3 s = cam.WorldToScreenPoint(world);
        return new Vector2(s.x, s.y);
    }

    // The top enabled BoxCollider (highest panel depth, then widget depth) under the screen point, looking through the event cameras
    // from the highest camera depth down; null when nothing is hit.
    public static GameObject Raycast(Vector2 screenPos)
    {
        var cams = new List<UICamera>();
        foreach (var c in list) if (c != null && NGUITools.GetActive(c) && c.cachedCamera != null) cams.Add(c);
        cams.Sort((a, b) => b.Depth.CompareTo(a.Depth));
        var boxes = Object.FindObjectsOfType<BoxCollider>();
        foreach (var uc in cams)
        {
            Vector3 world = uc.cachedCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
            GameObject best = null;
            int bestDepth = int.MinValue;
            foreach (var box in boxes)
            {
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy || (uc.Mask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 p = box.transform.InverseTransformPoint(world) - box.center;
                if (Mathf.Abs(p.x) > box.size.x * 0.5f || Mathf.Abs(p.y) > box.size.y * 0.5f) continue;
                var w = box.GetComponent<UIWidget>();
                var panel = NGUITools.FindInParents<UIPanel>(box.transform);
                int d = (panel != null ? panel.depth * 1000 : 0) + (w != null ? w.depth : 0);
                if (best == null || d > bestDepth) { best = box.gameObject; bestDepth = d; }
            }
            if (best != null) return best;
        }
        return null;
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    // Starts a touch on the target at the screen position: sets currentTouch and Input.mousePosition and sends OnPress(true).
    // Ignored (false) when UICameras exist but none that is enabled sees the target's layer, as NGUI sends no events then.
    public static bool InjectPress(GameObject target, Vector2 screenPos)
    {
        if (target == null) return false;
        if (currentTouch != null && currentTouch.pressed != null) InjectRelease();
        var uc = FindCameraFor(target);
        if (uc == null && list.Count > 0)
        {
            Debug.Log("UICamera: press on " + target.name + " ignored, no enabled UICamera sees layer " + target.layer);
            return false;
        }
        current = uc;
        currentCamera = uc != null ? uc.cachedCamera : Camera.main;
        currentTouch = new MouseOrTouch { pos = screenPos, lastPos = screenPos, current = target, pressed = target, pressedCam = currentCamera, pressTime = RealTime.time };
        isDragging = false;
        hoveredObject = target;
        Input.mousePosition = new Vector3(screenPos.x, screenPos.y, 0f);
        Notify(target, "OnPress", true);
        return true;
    }

    // Moves the pressed touch: updates delta and totalDelta; past dragThreshold sends OnDragStart once (the first OnDrag then carries
    // the whole movement so far), and OnDrag(delta) on every move of a drag.
    public static void InjectMove(Vector2 screenPos)
    {
        var t = currentTouch;
        if (t == null || t.pressed == null) return;
        currentCamera = t.pressedCam;
        t.lastPos = t.pos;
        t.delta = screenPos - t.pos;
        t.pos = screenPos;
        t.totalDelta += t.delta;
        Input.mousePosition = new Vector3(screenPos.x, screenPos.y, 0f);
        if (!t.dragStarted && t.totalDelta.magnitude > dragThreshold)
        {
            t.dragStarted = true;
            t.dragged = t.pressed;
            t.delta = t.totalDelta;
            isDragging = true;
            Notify(t.dragged, "OnDragStart", null);
        }
        if (t.dragStarted) Notify(t.dragged, "OnDrag", t.delta);
    }

    // Ends the touch: OnDragEnd if it dragged (hoveredObject is then what lies under the touch), OnPress(false), and OnClick if it did not.
    public static void InjectRelease()
    {
        var t = currentTouch;
        if (t == null || t.pressed == null) return;
        currentCamera = t.pressedCam;
        Input.mousePosition = new Vector3(t.pos.x, t.pos.y, 0f);
        hoveredObject = t.dragStarted ? Raycast(t.pos) : t.pressed;
        if (t.dragStarted) Notify(t.dragged, "OnDragEnd", null);
        Notify(t.pressed, "OnPress", false);
        if (!t.dragStarted) Notify(t.pressed, "OnClick", null);
        isDragging = false;
        t.pressed = null;
        t.dragged = null;
        currentTouch = null;
    }

    // A press and release on the target at its screen position, with no movement.
    public static bool InjectClick(GameObject target)
    {
        if (target == null || !InjectPress(target, ScreenPoint(target))) return false;
        InjectRelease();
        return true;
    }
}
