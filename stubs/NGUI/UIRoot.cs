// Stand-in for NGUI's UIRoot: scales its transform by 2/activeHeight, so that a camera of orthographic size 1 shows manualHeight UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight { get { return Mathf.Max(2, manualHeight); } }

    // UI units per screen pixel.
    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(1, Screen.height); } }

    void ApplyScale()
    {
        float s = 2f / activeHeight;
        var t = transform;
        Vector3 ls = t.localScale;
        if (ls.x != s || ls.y != s || ls.z != s) t.localScale = new Vector3(s, s, s);
    }

    protected virtual void Awake() { ApplyScale(); }
    protected virtual void Start() { ApplyScale(); }
    protected virtual void Update() { ApplyScale(); }
}
