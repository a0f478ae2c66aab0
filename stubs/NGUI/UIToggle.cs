// Stand-in for NGUI's UIToggle, UISlider and UIButtonColor: a checkbox/radio button, a 0..1 slider, and a button tinting its target while pressed.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    // Toggles sharing a non-zero group are radio buttons: turning one on turns the others off.
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    // Before Start a new value is only stored (it becomes startsActive, and the rest of the group is switched off); afterwards a change runs onChange.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (mStarted) { Set(value); return; }
            startsActive = value;
            if (value) TurnOffGroup();
        }
    }

    void TurnOffGroup()
    {
        if (group == 0) return;
        foreach (var t in list.ToArray())
            if (t != this && t != null && t.group == group && t.value) t.value = false;
    }

    void Set(bool state)
    {
        if (state == mIsActive) return;
        if (state) TurnOffGroup();
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (EventDelegate.IsValid(onChange))
        {
            var before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    protected virtual void Awake() { onChange = onChange != null ? new List<EventDelegate>(onChange) : new List<EventDelegate>(); }
    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        mIsActive = startsActive;
        mStarted = true;
        if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
        if (mIsActive) TurnOffGroup();
    }

    // A tap flips the toggle; a radio button that is on stays on.
    protected virtual void OnClick()
    {
        if (!enabled || (group != 0 && value && !optionCanBeNone)) return;
        value = !value;
    }
}

public class UISlider : MonoBehaviour
{
    public delegate void OnDragFinished();

    [SerializeField] float mValue = 1f;
    // More than 1: the value snaps to that many evenly spaced steps.
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == mValue) return;
            mValue = v;
            if (NGUITools.GetActive(this)) EventDelegate.Execute(onChange);
        }
    }

    protected virtual void Awake() { onChange = onChange != null ? new List<EventDelegate>(onChange) : new List<EventDelegate>(); }

    // A touch sets the value from its place along the slider's widget (left edge 0, right edge 1).
    void SetFromTouch()
    {
        var w = GetComponent<UIWidget>();
        var cam = UICamera.currentCamera;
        var t = UICamera.currentTouch;
        if (w == null || cam == null || t == null) return;
        var c = w.worldCorners;
        Vector3 p = cam.ScreenToWorldPoint(new Vector3(t.pos.x, t.pos.y, 0f));
        value = Mathf.InverseLerp(c[0].x, c[2].x, p.x);
    }

    protected virtual void OnPress(bool pressed)
    {
        if (!enabled) return;
        if (pressed) SetFromTouch();
        else if (onDragFinished != null) onDragFinished();
    }

    protected virtual void OnDrag(Vector2 delta) { if (enabled) SetFromTouch(); }
}

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public float duration = 0.2f;

    Color mDefaultColor = Color.white;
    bool mInit;

    // The target widget's colour when not pressed (taken from the widget at first use).
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; }
    }

    UIWidget Target { get { var go = tweenTarget != null ? tweenTarget : gameObject; return go.GetComponent<UIWidget>(); } }

    void Init()
    {
        if (mInit) return;
        mInit = true;
        var w = Target;
        if (w != null) mDefaultColor = w.color;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Init();
        var w = Target;
        if (w != null) w.color = isPressed ? pressed : mDefaultColor;
    }
}
