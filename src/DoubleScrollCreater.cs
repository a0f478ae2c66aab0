/*
 * At Start, adds horizontal and vertical drag-scroll components to this object. The horizontal one
 * uses the assigned view if one is set. The vertical one uses the nearest ancestor UIScrollView
 * that cannot scroll horizontally.
 */
using UnityEngine;
 
public class DoubleScrollCreater : MonoBehaviour
{
    public UIScrollView horizontalScrollView;
 
    // Use this for initialization
    void Start()
    {
 
        UIDragScrollViewHorizontal horisontal = gameObject.AddComponent<UIDragScrollViewHorizontal>();
        if(horizontalScrollView != null)
            horisontal.scrollView = horizontalScrollView;



        UIDragScrollViewVertical vertical = gameObject.AddComponent<UIDragScrollViewVertical>();

        
        Transform currentParent = transform;
        while(currentParent != null)
        {
            var current = currentParent.GetComponentInParent<UIScrollView>();
            if (current != null && current.canMoveHorizontally == false)
            {
                vertical.scrollView = current;
                break;
            }

            // GetComponentInParent also matches the object it is called on, so the search goes on
            // from the found view's parent and stops once no view is found.
            currentParent = current != null ? current.transform.parent : null;
        }

    }
}
