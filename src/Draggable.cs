/*
 * NGUI drag-and-drop item that passes pick-up, movement and release on to its PuzzlePiece.
 * OnDragStart applies the restriction check and starts dragging. OnDragDropStart then picks the
 * piece up at the pointer's world position, using the main camera when the piece comes from the
 * scroller container and the game camera otherwise, and sets _picked. OnDrag moves a picked piece
 * and cancels the drag when a second finger appears, and OnDragDropRelease releases the piece.
 * _disabled blocks all of this. The static siblings array collects the widget of every Draggable
 * whose Start has run, until clearSiblings empties it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButtonColor))]
[RequireComponent(typeof(UIDragScrollView))]
public class Draggable : UIDragDropItem
{
    public PuzzleStack puzzleStack;
    public PuzzlePiece puzzlePiece;
    public Vector3 offset;

    private BoxCollider _collider;
    private UIWidget _widjet;
    private UIButtonColor _button;
    public UIDragDropItem dragPiece;
    private bool __picked = false;
    /// <summary>
    /// True from pick-up until release; OnDrag moves the piece only while it is set.
    /// </summary>
    private bool _picked { get { return __picked; } set { __picked = value; } }
    private Vector3 _dragStart;
    private bool _disabled = false;
    public bool isDisabled { get { return _disabled; } }
    const float zMin = -1;
    const float zMax = -0.5f;
    private Vector3 originalPosition = Vector3.zero;
    private Vector3 curPosition;
    private Vector3 pointerPosition;
    private Vector3 tempPointerPosition = Vector3.one;
    private Vector3 tempPointerPosition2 = Vector3.one;
    /// <summary>
    /// Set when a second touch cancels a drag; while it is true, further OnDragDropRelease calls
    /// return until the next OnDragDropStart clears it.
    /// </summary>
    private bool isScale;
    public Transform oldParent;
    /// <summary>
    /// After the first PuttedToScroller call, colliderInvokeTime drops to 0, so only the first
    /// resize waits 0.01 s.
    /// </summary>
    private bool isColliderInit;
    private float colliderInvokeTime = 0.01f;
 
    #region Methods

    public void Dispose()
    {
        // Unity's overloaded comparison treats a destroyed component as null, so nothing is
        // cancelled on a destroyed object.
        if (this != null)
        {
            CancelInvoke("DelayedUpdate");
        }
    }

    #endregion Methods

    #region Methods

	public void Init (PuzzlePiece puzzlePiece)
	{	
		this.puzzlePiece = puzzlePiece;
	}

	#endregion Methods

    #region Unity engine methods

	protected override void Awake ()
	{
		_collider = gameObject.GetComponent<BoxCollider> ();
		_widjet = gameObject.GetComponent<UIWidget> ();
		base.Awake ();
	}

	protected override void Start()
	{
		base.Start();
		_button = gameObject.GetComponent<UIButtonColor>();
		_button.tweenTarget = gameObject;
		_button.duration = 0;
		_button.defaultColor = Color.white;
	    dragPiece = gameObject.GetComponent<UIDragDropItem>();
	    dragPiece.interactable = true;
	    dragPiece.restriction = Restriction.None;

	    // Passes this widget to ArrayWizard.Add and stores the result in the static array shared
	    // by all instances.
	    siblings = ArrayWizard.Add(siblings, _widjet);
	}

    private static UIWidget[] siblings = new UIWidget[0];

    public static void clearSiblings()
    {
        siblings = new UIWidget[0];
    }

    #endregion Unity engine methods

	#region MyRegion

	/// <summary>
	/// Moves the piece to the pointer plus offset. moved only ever goes from false to true here,
	/// once the piece is more than 0.1 world units from originalPosition; OnDragDropStart resets
	/// it.
	/// </summary>
	public void dragTo(ref Vector3 pointerPosition)
	{
		curPosition = pointerPosition + offset;
		mTrans.position = curPosition;

		if( !puzzlePiece.moved )
		{
			if( (curPosition - originalPosition).magnitude > 0.1f )
			{
				puzzlePiece.moved = true;
			}
		}
	}


	protected override void OnPress (bool isPressed)
	{
		if (_disabled)
		{
            // The else belongs to the inner if. While the puzzle is unfinished, pressing down on a
            // locked piece plays the group alpha animation with true, and any other press or
            // release plays it with false. The base press handling is skipped either way.
            if (!Puzzle.sharedInstance.isFinished)
                if (isPressed && puzzlePiece.locked)
                    puzzlePiece.getGroup().PlayAlpfaAnimation(puzzlePiece.getGroup().getMembers(), true);
                else puzzlePiece.getGroup().PlayAlpfaAnimation(puzzlePiece.getGroup().getMembers(), false);
			return;
		}
		
		base.OnPress (isPressed);
	}

    protected override void OnDrag(Vector2 delta)
    {
        if (!this.interactable)
            return;
        if (!this.mDragging || !this.enabled || this.mTouch != UICamera.currentTouch)
            return;
        // A second finger means a pinch. CancelDraggable releases the piece first, while isScale
        // is still false, and setting isScale afterwards stops any later release from running
        // again.
        if (Input.touchCount > 1)
        {
            CancelDraggable();
            isScale = true;
            OnDragDropEnd();
            return;
        }
        else if (!_disabled && _picked)
        {
            pointerPosition = getPointerPosition();
            puzzlePiece.moveTo(ref pointerPosition);
        }
    }

    public void CancelDraggable()
    {
        OnDragDropRelease(gameObject);
        OnDragEnd();
    }

    protected override void OnDragStart()
    {
        if (!base.interactable)
            return;
        if (!base.enabled || this.mTouch != UICamera.currentTouch)
            return;
        // Horizontal needs |x| ≥ half of |y|, so a delta of (10, 30) fails because 10 < 15, and
        // the drag does not start. Vertical is the mirror case, and Custom never starts a drag
        // here.
        if (this.restriction != Restriction.None)
        {
            if (this.restriction == Restriction.Horizontal)
            {
                Vector2 vector = this.mTouch.totalDelta;
                if (Mathf.Abs(vector.x) < Mathf.Abs(vector.y * 0.5f))
                    return;
            }
            else if (this.restriction == Restriction.Vertical)
            {
                Vector2 vector2 = this.mTouch.totalDelta;
                if (Mathf.Abs(vector2.x * 0.5f) > Mathf.Abs(vector2.y))
                    return;
            }
            else if (this.restriction == Restriction.Custom)
                return;
        }
        this.StartDragging();
    }

    public void SetParent()
    {
        oldParent = mTrans.parent;
    }

	protected override void OnDragDropStart ()
    {
        if (_disabled)
            return;
        isScale = false;
		base.OnDragDropStart();
        oldParent = mParent;
        // Pieces in the scroller are positioned with the main camera because the game camera pans
        // and zooms on its own.
        if (oldParent == Puzzle.sharedInstance.containerScrollerTransform)
            puzzlePiece.pickUpAt(getPointerPosition(true));
        else puzzlePiece.pickUpAt(getPointerPosition());
        puzzlePiece.moved = false;
		_picked = true;
	}

	protected override void OnDragDropRelease(GameObject surface)
    {
        if (isScale)
            return;
		base.OnDragDropRelease(surface);
        // The second argument tells the piece whether its parent is the scroller container.
        puzzlePiece.releaseAt(getPointerPosition(), mParent == Puzzle.sharedInstance.containerScrollerTransform);
		UpdateScrollView();
		_picked = false;
        mPressed = false;
        // Clearing the touch makes OnDrag and OnDragStart reject input until a new press sets
        // mTouch again.
        mTouch = null;
	}

  public void UpdateScrollView()
    {
        // Re-targets the scroll-drag to whichever UIScrollView is now above the piece, since the
        // piece may have changed containers.
        if (mDragScrollView != null)
            mDragScrollView.scrollView = GetComponentInParent<UIScrollView>();
    }

    /// <summary>
    /// Uses the first touch, or the mouse when there is no touch, and converts it with the game
    /// camera.
    /// </summary>
    private Vector3 getPointerPosition()
	{
	    if (Input.touchCount > 0)
	    {
            tempPointerPosition.x = Input.GetTouch(0).position.x;
            tempPointerPosition.y = Input.GetTouch(0).position.y;
	    }
	    else
	    {
            tempPointerPosition.x = Input.mousePosition.x;
            tempPointerPosition.y = Input.mousePosition.y;
	    }

        tempPointerPosition = ServiceLocator.sharedInstance.GameCamera.ScreenToWorldPoint(tempPointerPosition);
        return tempPointerPosition;
	}

    /// <summary>
    /// The flag only selects this overload, which converts with the main camera.
    /// </summary>
    private Vector3 getPointerPosition(bool flag)
    {
        if (Input.touchCount > 0)
        {
            tempPointerPosition2.x = Input.GetTouch(0).position.x;
            tempPointerPosition2.y = Input.GetTouch(0).position.y;
        }
        else
        {
            tempPointerPosition2.x = Input.mousePosition.x;
            tempPointerPosition2.y = Input.mousePosition.y;
        }

        tempPointerPosition2 = ServiceLocator.sharedInstance.MainCamera.ScreenToWorldPoint(tempPointerPosition2);
        return tempPointerPosition2;
    }

	#endregion

    public void PuttedToScroller(bool isOnScroller)
	{
		// In the scroller, the collider is a square the size of a cell; elsewhere the widget
		// resizes it. The resize is deferred with Invoke in both cases.
		_widjet.autoResizeBoxCollider = !isOnScroller;
		     

        if (isOnScroller)
		{
			Invoke ("ResizeColliderToScrollerSize", colliderInvokeTime);
		   
		}
		else 
		{

            Invoke("ResizeCollider", colliderInvokeTime);

		}

        if (!isColliderInit)
        {
            isColliderInit = true;
            colliderInvokeTime = 0;
        }
	}

    private void ResizeColliderToScrollerSize()
    {
        _collider.size = (Vector2.one * (Puzzle.sharedInstance.containerScroller.cellHeight));
    }

	/// <summary>
	/// Besides enabling the collider, this sets the restriction to Horizontal and marks the piece
	/// as picked.
	/// </summary>
	public void EnableCollider ()
	{
		_collider.enabled = true;
	    dragPiece = gameObject.GetComponent<UIDragDropItem>();
	    dragPiece.interactable = true;
	    dragPiece.restriction = Restriction.Horizontal;
		interactable = true;
	    _picked = true;
	}

	private void ResizeCollider()
	{
		_widjet.ResizeCollider ();
	}

	public void disableDrag()
	{
		_disabled = true;
	}

	public void enableDrag()
	{
		_disabled = false;
	}

	public void enableDragge(bool flag=false)
	{
		_disabled = false;
		// A true flag also asks the piece to try to lock into place.
		if (flag)
			puzzlePiece.tryToLock ();
	}

	public void SetPickedByAnimation(bool isPicked)
	{
		_picked = isPicked;
		// The collider is off while an animation holds the piece and comes back on when the hold
		// is cleared.
		mCollider.enabled = !isPicked;
	}

	public bool IsPicked()
	{
		return _picked;
	    
	}

    /// <summary>
    /// Fix for horizontal picking from panel containers
    /// </summary>
    public void UpdateDraggableRestrictions(Restriction restriction)
    {
        // If dragPiece has not been fetched yet (Start has not run), the restriction is stored and
        // applied 0.01 s later.
        if (dragPiece != null)
            dragPiece.restriction = restriction;
        else
        {
            _delayedRestriction = restriction;
            Invoke("DelayedUpdate", 0.01f);
        }
    }

    private Restriction _delayedRestriction;
    private void DelayedUpdate()
    {
        dragPiece.restriction = _delayedRestriction;
    }

    private void OnDestroy()
    {
        // Cancels a pending delayed restriction so it cannot run on a destroyed object.
        CancelInvoke("DelayedUpdate");
    }
}
