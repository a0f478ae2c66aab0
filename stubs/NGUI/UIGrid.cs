// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line, from the top-left.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public bool repositionNow;

    // The children in sibling order, leaving out items being dragged and, when hideInactive, inactive ones.
    public List<Transform> GetChildList()
    {
        var t = transform;
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            if ((!hideInactive || c.gameObject.activeSelf) && !UIDragDropItem.IsDragged(c.gameObject)) list.Add(c);
        }
        return list;
    }

    // Child i goes to column i % maxPerLine, row i / maxPerLine (rows and columns swapped when Vertical); x grows right, y grows down; z is kept.
    public void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
            int x = arrangement == Arrangement.Horizontal ? along : across, y = arrangement == Arrangement.Horizontal ? across : along;
            var c = list[i];
            c.localPosition = new Vector3(x * cellWidth, -y * cellHeight, c.localPosition.z);
        }
        if (keepWithinPanel)
        {
            var sv = NGUITools.FindInParents<UIScrollView>(transform);
            if (sv != null) sv.RestrictWithinBounds(true);
        }
    }

    protected virtual void Start() { Reposition(); }

    protected virtual void Update() { if (repositionNow) Reposition(); }
}
