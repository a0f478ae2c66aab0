/*
 * One frame after start, sets the tween to run from the widget's current local position to pos
 * units along x, so any position changes made during the first frame are included.
 */
using UnityEngine;
using System.Collections;

public class ToolbarTweenPosition : MonoBehaviour 
{
    public UIWidget widget;
    public TweenPosition twp;
    public float pos;

    IEnumerator Start () 
    {
        yield return null;
        twp.from = widget.transform.localPosition;
        twp.to = widget.transform.localPosition + new Vector3(pos, 0, 0);
    }

}
