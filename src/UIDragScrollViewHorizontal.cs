/*
 * Lets nested horizontal and vertical scroll views share drags by locking each gesture to one
 * axis. Both subclasses read and write one static movement value. The first drag that moves a
 * scroll view claims the axis, and the other subclass ignores drags until release resets the value
 * to Unrestricted.
 */
using UnityEngine;

    public class UIDragScrollViewDoubledBase : UIDragScrollView
    {
        protected static UIScrollView.Movement currentDragMovement = UIScrollView.Movement.Unrestricted;

        protected override void OnPress(bool pressed)
        {
            base.OnPress(pressed);
            if (!pressed)
            {
                currentDragMovement = UIScrollView.Movement.Unrestricted;
            }
        }
    }

    public class UIDragScrollViewHorizontal : UIDragScrollViewDoubledBase 
    {
        protected override void OnDrag(Vector2 delta)
        {
            if (currentDragMovement == UIScrollView.Movement.Vertical)
            {
                return;
            }

            // Drags only when horizontal motion is larger. A delta of (5, 2) drags and locks
            // Horizontal, while (3, 3) is dragged by neither subclass.
            if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                scrollView.Drag();
                if (currentDragMovement == UIScrollView.Movement.Unrestricted)
                {
                    currentDragMovement = UIScrollView.Movement.Horizontal;
                }
            }
			
        }
    }

    public class UIDragScrollViewVertical : UIDragScrollViewDoubledBase
    {
        protected override void OnDrag(Vector2 delta)
        {
            if (currentDragMovement == UIScrollView.Movement.Horizontal)
            {
                return;
            }

            if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                scrollView.Drag();
                if (currentDragMovement == UIScrollView.Movement.Unrestricted)
                {
                    currentDragMovement = UIScrollView.Movement.Vertical;
                }
            }
        }
    }
