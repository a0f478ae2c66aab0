using UnityEngine;

/// <summary>
/// On the field border: fits the border widget to the grid that PuzzleGrid has laid out inside it.
/// </summary>
public class ResizeableFieldBehaviour : MonoBehaviour
{
    /// <summary>
    /// The corners are the border's before the fit; the grid is centred in them and may leave a
    /// margin on one axis, which the border then drops.
    /// </summary>
    public void ResizeField(Vector3[] corners)
    {
        Vector2[] grid = PuzzleGrid.getMinMaxRect();
        Vector3 min = transform.parent.InverseTransformPoint(grid[0]);
        Vector3 max = transform.parent.InverseTransformPoint(grid[1]);
        // SetRect also moves the anchors, so an anchored border keeps the new rectangle.
        GetComponent<UIWidget>().SetRect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
