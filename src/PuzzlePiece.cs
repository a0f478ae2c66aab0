/*
 * Represents one puzzle piece and moves it between four containers (field, scroller, filter,
 * overlay) as the player picks it up, drags it and drops it. The constructor adds tween, drag,
 * rotation and snap components to the piece's game object. It also creates a one-piece group and
 * registers it in the shared stack under the piece id. Dropping snaps the piece and the rest of
 * its group to grid cells through EasedSnap. easingStart runs a position tween, and when it ends
 * snapToTarget stores the cell, tries to lock the piece and, once no group member is still
 * tweening, re-sorts depth and saves. Coordinates are grid cells; a piece off the field holds a
 * far-off safe position instead.
 */
using System;
using System.Collections.Generic;
using PuzzleGame.Game.Piece;
using UnityEngine;

public class PuzzlePiece : PuzzleElement
{
	public PieceRotation pieceRotation;
	public Draggable draggable;
	public PuzzleStack puzzleStack;

	public bool onField;

	public bool isFiltered;

	public bool isMouseDown;

	public bool isTweenToSnapPosition;

	private PiecesGroup _group;

	private TweenAlpha _tweenAlpha;

	private TweenPosition _tweenPosition;

	public int[] neighborsMap = new int[0];

	public bool _picked;

	public bool locked;

	public bool moved;

	private int[] _neighbors = new int[0];

	private Vector2 _coordinates;

	/// <summary>
	/// Grid cell given to pieces that are off the field, far from every real cell.
	/// </summary>
	private static Vector2 safePosition = new Vector2(-10000f, -10000f);

	private Vector2 snapTarget = Vector2.zero;

	private PuzzlePieceSprite _sprite;

	private EasedSnap _easedSnap;

	/// <summary>
	/// Scratch array that isOnScroller overwrites with the scroll mask's corners.
	/// </summary>
	private Vector3[] tempCorners = new Vector3[4];


	public PuzzlePiece(Puzzle puzzle, int id, Transform container)
		: base(id, puzzle, container)
	{
	    _tweenPosition = this.getGo().AddComponent<TweenPosition>();
	    _tweenPosition.enabled = false;
	    _tweenPosition.tweenFactor = 0f;
        _tweenPosition.worldSpace = true;
	    _tweenPosition.ignoreTimeScale = true;
        
        _tweenAlpha = getGo().AddComponent<TweenAlpha>();
	    _tweenAlpha.enabled = false;
        _tweenAlpha.duration = 0.4f;
	    _tweenAlpha.from = 0f;
	    _tweenAlpha.to = 1f;
	    _tweenAlpha.tweenFactor = 0f;
        _tweenAlpha.AddOnFinished(OnShadow);
	    CurveTweenAlpa();

	    isMouseDown = false;
        setFitModeToScroller();
		puzzleStack = puzzle.puzzleStack;
		_sprite = new PuzzlePieceSprite(id, getTransform(), puzzle);
	    // The delegates read width and rotation only when called, so pieceRotation can be assigned
	    // a few steps later.
	    _sprite.InitDelegates(() => _widget.width, () => pieceRotation.CurrentRotation);
        
		// The initial group takes the piece id as its own id, and the stack's group array is
		// indexed by that id.
		_group = new PiecesGroup(id, puzzle, this);
		puzzleStack.addGroup(id, _group);

        draggable = getGo().AddComponent<Draggable>();
	    draggable.Init(this);

        pieceRotation = this.getGo().AddComponent<PieceRotation>();
	    pieceRotation.Init(this, _sprite, _group);

        _easedSnap = getGo().AddComponent<EasedSnap>();
	    _easedSnap.piece = this;

	    this.setNeighbors();

		// A new game puts the piece on the field at the cell matching its id, which is its solved
		// cell.
		if (GameState.isStartedNewGame)
		{
            putToField(true);
			setCoordinates(id);

            return;
        } 

		putToScroller(true);
		// Pieces in the scroller are stacked by id; with a cell height of 100, piece 3 sits at
		// local y 300.
		getTransform().localPosition = new Vector3(getTransform().localPosition.x, id * puzzle.containerScroller.cellHeight, getTransform().localPosition.z);
	}

	public int[] Neighbors
	{
		get
		{
			return _neighbors;
		}
	}

	public int NeighborsLeft
	{
		get
		{
			return _neighbors.Length;
		}
	}

	/// <summary>
	/// Clears the tween callbacks before disposing the helpers, then destroys the game object at
	/// the end of the frame.
	/// </summary>
	public void Dispose()
	{
		if (_tweenAlpha != null && _tweenAlpha.onFinished != null)
		{
			_tweenAlpha.onFinished.Clear();
		}

		if (_tweenPosition != null && _tweenPosition.onFinished != null)
		{
			_tweenPosition.onFinished.Clear();
		}

		_group.Dispose();
        pieceRotation.Dispose();
		draggable.Dispose();
		_sprite.Dispose();
		_sprite = null;

		UnityEngine.Object.Destroy(getGo());
	}

	/// <summary>
	/// Each piece uses three depth slots, with the sprite one below the widget: depth 4 gives the
	/// widget 15 and the sprite 14.
	/// </summary>
	public void SetDepthWithoutShadow(int depth)
	{
        _widget.depth = (depth + 1) * 3;
		_sprite.Depth((depth + 1) * 3 - 1, false);
	}

	public override int Depth
	{
		set
		{
            _widget.depth = (value + 1) * 3;
			_sprite.Depth((value + 1) * 3 - 1, true);
		}
	}

	public void MarkParentAsChanged()
	{
		NGUITools.MarkParentAsChanged(_widget.cachedGameObject);
	}

	public Vector2 getCoordinates()
	{
		return _coordinates;
	}

	/// <summary>
	/// Converts a grid index to column and row through PuzzleGrid.
	/// </summary>
	public void setCoordinates(int point)
	{
		setCoordinates(PuzzleGrid.indexToX(point), PuzzleGrid.indexToY(point));
	}

	public void setCoordinates(int x, int y)
	{
		_coordinates.x = x;
		_coordinates.y = y;
		
        applyCoordinateChange();
	}

	public void setCoordinates(Vector2 v)
	{
		_coordinates = v;
		
        applyCoordinateChange();
	}

	/// <summary>
	/// World position is always derived from the grid cell, so every setCoordinates overload also
	/// moves the transform.
	/// </summary>
	private void applyCoordinateChange()
	{
		getTransform().position = PuzzleGrid.coordinatesToPosition(_coordinates);
	}

	/// <summary>
	/// The piece lifts itself first and then asks its group to lift the other members; _picked
	/// makes repeated calls do nothing.
	/// </summary>
	public void pickUpAt(Vector3 pointerPosition)
	{
		if (!_picked)
		{
			pickUpPieceAt(ref pointerPosition, false);
            _group.pickUpAt(ref pointerPosition);
        }
    }

	/// <summary>
	/// isPickedByGroup is passed to putToOverlay as changeParent, so only a call made with true
	/// moves the piece under the overlay container. The stored offset keeps the grab point under
	/// the pointer while dragging.
	/// </summary>
	public void pickUpPieceAt(ref Vector3 pointerPosition, bool isPickedByGroup)
	{
		if (!_picked)
		{
			putToOverlay(isPickedByGroup);
			draggable.offset = getTransform().position - pointerPosition;
			_picked = true;
		}
	}

	public void moveTo(ref Vector3 pointerPosition)
	{
		if (_picked)
		{
			draggable.dragTo(ref pointerPosition);
			_group.dragTo(ref pointerPosition);
		}
	}

	/// <summary>
	/// Snaps to the cell nearest the pointer. catchNeighbors gets the shift from the solved cell to
	/// the drop cell: dropping at (5,2) a piece whose solved cell is (3,2) gives (2,0).
	/// </summary>
	public void releaseAfterRotation(Vector3 pointerPosition)
	{
		int num = PuzzleGrid.closestPointIndex(pointerPosition);
		_easedSnap.snapTo(new Vector2(PuzzleGrid.indexToX(num), PuzzleGrid.indexToY(num)));
		PuzzlePiece[] memberPieces = _group.getMemberPieces();
		foreach (PuzzlePiece puzzlePiece in memberPieces)
		{
            if (puzzlePiece.getID() != _id)
            {
				puzzlePiece.releaseAfterParentUpdate(num, _id);
            }
        }
        _group.catchNeighbors(PuzzleGrid.indexToCoordinates(num) - PuzzleGrid.indexToCoordinates(_id));
		puzzle.zUpdate();
	}

	private void releaseAfterParentUpdate(int gridPosition, int parent)
	{
		// A member's target is the parent's drop cell plus the member's solved offset from the
		// parent, rotated by the negative of the current rotation. With no rotation, a member one
		// cell right of a parent dropped at (4,4) goes to (5,4).
		Vector2 v = PuzzleGrid.indexToCoordinates(gridPosition) + PuzzleGrid.RotateCoordinates(-pieceRotation.CurrentRotationInDegrees, PuzzleGrid.indexToCoordinates(_id) - PuzzleGrid.indexToCoordinates(parent));
		_easedSnap.snapTo(v);
	}

    /// <summary>
    /// Each release counts as a move. The snap cell comes from the pointerPosition argument plus
    /// the drag offset, while the scroller test uses the live touch or mouse position converted to
    /// world space.
    /// </summary>
    public void releaseAt(Vector3 pointerPosition, bool parentScroll)
    {
        if (_picked)
        {
            Puzzle.sharedInstance.MovesCount++;

			var dragPositionInWorld = pointerPosition + draggable.offset;

			// z stays 1, which ScreenToWorldPoint uses as the distance from the camera.
			Vector3 v = Vector3.one;

			if (Input.touchCount > 0)
			{
				v.x = Input.GetTouch(0).position.x;
				v.y = Input.GetTouch(0).position.y;
			}
			else
			{
				v.x = Input.mousePosition.x;
				v.y = Input.mousePosition.y;
			}

			var position = ServiceLocator.sharedInstance.MainCamera.ScreenToWorldPoint(v);
			position += draggable.offset;
            
            // Only a lone piece can go back to the scroller, and only when the caller allows it
            // and the drop lands inside the scroll mask; any other drop snaps the whole group onto
            // the field.
            if (parentScroll && isOnScroller(position) && _group.getGroupSize() <= 1)
            {
				putToScroller(false);
                SaveGameManager.UpdateAndSave();
            }
            else
            {
				int num = PuzzleGrid.closestPointIndex(dragPositionInWorld);
				_easedSnap.snapTo(new Vector2(PuzzleGrid.indexToX(num), PuzzleGrid.indexToY(num)));

				PuzzlePiece[] memberPieces = _group.getMemberPieces();

				foreach (PuzzlePiece puzzlePiece in memberPieces)
				{
                    if (puzzlePiece.getID() != _id)
                    {
						puzzlePiece.releaseWhenParentAt(num, _id);
                    }

					// Every member, this piece included, is placed under the field container.
					puzzlePiece.putToField(true);
				}

				_group.catchNeighbors(PuzzleGrid.indexToCoordinates(num) - PuzzleGrid.indexToCoordinates(_id));
				puzzle.zUpdate();

				MusicPlayer.PlayPiecePutToFieldSound();
            }

            // Moving a border piece changes what the border filter holds, so the filter button
            // state is refreshed.
            if (isBorderPiece())
            {
                puzzle.uiGameController.UpdateButtonFilterState();
            }

			_picked = false;
        }
    }

	/// <summary>
	/// Only members still marked as picked are snapped and cleared, so a member that was already
	/// released is left alone.
	/// </summary>
	private void releaseWhenParentAt(int gridPosition, int parent)
	{
		if (_picked)
		{
			releaseAfterParentUpdate(gridPosition, parent);
			_picked = false;
		}
	}

	public void easingStart(Vector2 from, Vector2 to, float duration, Vector2 target)
	{
        isTweenToSnapPosition = true;

        snapTarget = target;
        // The piece holds its target cell from the start of the snap, so that the neighbour check
        // made right after the drop sees where it lands.
        _coordinates = target;

		_tweenPosition.tweenFactor = 0f;

		_tweenPosition.from = from;

		_tweenPosition.to = to;

		_tweenPosition.duration = duration;
		
        _tweenPosition.SetOnFinished(snapToTargetTweenCallback);

		// The tween starts a fiftieth of the way toward the target, a small visible step before
		// the ease.
		_tweenPosition.from = Vector2.Lerp(from, to, 0.02f);

		// isTweenToSnapPosition stays true until snapToTargetTweenCallback runs at the end of the
		// tween.
		_tweenPosition.PlayForward();
	}

	private void snapToTargetTweenCallback()
	{
        isTweenToSnapPosition = false;
		snapToTarget(snapTarget);
	}

	/// <summary>
	/// Called when a snap tween ends. The flag records whether any group member still has its
	/// position tween enabled, so depth re-sorting and saving run only once there are no such
	/// members. The save is skipped once the puzzle reports it is finished.
	/// </summary>
	public void snapToTarget(Vector2 target)
	{
		setCoordinates(target);
		var flag = false;

		PuzzlePiece[] memberPieces = _group.getMemberPieces();
		foreach (PuzzlePiece puzzlePiece in memberPieces)
		{
            if (puzzlePiece._tweenPosition.enabled)
            {
                flag = true;
                break;
            }
        }

		if (!locked)
		{
			tryToLock();
		}

		if (locked)
		{
			_group.UpdateLockStatus();
		}

		if (!flag)
		{
			puzzle.zUpdate();

			if (!puzzle.finished())
			{
                SaveGameManager.UpdateAndSave();
			}
		}
	}

	private bool isAngelInGroup()
	{
		PuzzlePiece[] memberPieces = this._group.getMemberPieces();

		foreach (PuzzlePiece puzzlePiece in memberPieces)
		{
			if (puzzlePiece.isAngelPiece())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True at a grid corner: x is 0 or X-1 and y is 0 or Y-1. On a 4 by 3 grid, (3,0) qualifies
	/// and (2,0) does not.
	/// </summary>
	private bool isAngelPiece()
	{
		return (_coordinates.x == 0f || _coordinates.x + 1f == (float)PuzzleGrid.X) && 
			(_coordinates.y == 0f || _coordinates.y + 1f == (float)PuzzleGrid.Y) ? true : false;
	}

	/// <summary>
	/// Locks only when sticking is enabled, the piece sits in its solved cell, its group holds a
	/// corner piece and more than nine pieces, and the rotation is right. A locked piece can no
	/// longer be dragged. With sticking disabled, locked keeps its value and the method returns
	/// false.
	/// </summary>
	public bool tryToLock()
	{
		if (SettingsManager.GetBoolean("is_sticking_enabled"))
		{
			var flag = PuzzleGrid.coordinatesToIndex(_coordinates) == _id && isAngelInGroup() && _group.getGroupSize() > 9;
            if (flag && pieceRotation.IsRightRotation)
			{
				draggable.disableDrag();
				locked = true;
				return true;
			}
            locked = false;
		}
		return false;
	}

	/// <summary>
	/// Judged by id, which is the solved position: top row, bottom row, first column or last
	/// column. With X 4 and 12 pieces, id 7 is a border piece because 8 % 4 == 0, while id 5 is
	/// not.
	/// </summary>
	public bool isBorderPiece()
	{
		return _id < PuzzleGrid.X || _id >= puzzle.getSize() - PuzzleGrid.X || _id % PuzzleGrid.X == 0 || (_id + 1) % PuzzleGrid.X == 0 ? true : false;
	}

	public void setNeighbors()
	{
        neighborsMap = PuzzleGrid.getNeighborsMap(_id);
        // neighborsMap comes from PuzzleGrid for this id, and _neighbors is derived from it and
        // _id; NeighborsLeft falls as removeNeighbor takes entries out.
        this._neighbors = ArrayWizard.MassOperation(neighborsMap, "+", _id);
	}

	public void removeNeighbor(int neightbor)
	{
		_neighbors = ArrayWizard.Remove(_neighbors, neightbor);
	}

	public PiecesGroup getGroup()
	{
		return _group;
	}

	public int getGroupID()
	{
        return this._group.getID();
	}

	public void setGroup(PiecesGroup group)
	{
		_group = group;
	}

	public bool isContainerOverlay()
	{
		return getTransform().parent == puzzle.containerOverlay;
	}

	private void putToOverlay(bool changeParent)
	{
		if (changeParent)
		{
			getTransform().SetParent(puzzle.containerOverlay.transform, true);
			MarkParentAsChanged();
		}
		setFitModeToField();
		_sprite.UpdateShadow();
		draggable.PuttedToScroller(false);
		onField = true;
		isFiltered = false;
		draggable.enableDrag();
		draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
	}

	/// <summary>
	/// Unlike putToOverlay, this also repositions the scroller, which may have lost the piece.
	/// </summary>
	private void putToField(bool changeParent)
	{
		if (changeParent)
		{
			getTransform().SetParent(puzzle.containerField.transform, true);
			MarkParentAsChanged();
		}
        setFitModeToField();
		_sprite.UpdateShadow();
		draggable.PuttedToScroller(false);
		puzzle.containerScroller.Reposition();
		onField = true;
		isFiltered = false;
		draggable.enableDrag();
		draggable.IsPicked();
		draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
	}

    public void putToScroller(bool changeParent)
	{
		// While the border filter is on, a non-border piece goes to the filter container instead.
		if (puzzle.BorderFilterToggle.value && !isBorderPiece())
		{
            putToContainer(2, true);

            return;
        }

		// Only the stored cell changes here; the transform is not moved, because the scroller lays
		// out its children.
		_coordinates = safePosition;
		
        if (changeParent)
		{
			this.getTransform().SetParent(puzzle.containerScrollerTransform, true);
            puzzle.containerScroller.Reposition();
			this.MarkParentAsChanged();
		}
        
        setFitModeToScroller();
		_sprite.UpdateShadow();
		draggable.PuttedToScroller(true);
		this.onField = false;
		this.isFiltered = false;
		draggable.enableDrag();
		draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.PressAndHold);
        
	}

	/// <summary>
	/// Filtered pieces cannot be dragged and are moved to the safe position in world space as well.
	/// </summary>
	private void putToFilter(bool changeParent)
	{
		if (changeParent)
		{
			getTransform().SetParent(puzzle.containerFilter.transform, true);
			MarkParentAsChanged();
		}
		draggable.PuttedToScroller(false);
		onField = false;
		isFiltered = true;
		draggable.disableDrag();
		setCoordinates(safePosition);
		draggable.UpdateDraggableRestrictions(UIDragDropItem.Restriction.None);
	}

	/// <summary>
	/// Container codes: 0 field, 1 scroller, 2 filter, 3 overlay; any other value does nothing.
	/// PuzzlePieceState uses the same codes.
	/// </summary>
	public void putToContainer(int container, bool changeParent)
	{
		switch (container)
		{
		case 0:
			putToField(changeParent);
			return;
		case 1:
			putToScroller(changeParent);
			return;
		case 2:
			putToFilter(changeParent);
			return;
		case 3:
			putToOverlay(changeParent);
			return;
		default:
            return;
		}
	}

	private bool isOnScroller(Vector2 position)
	{
		// Corners 0 and 2 are taken as opposite corners of the mask, and the position must fall
		// inside the box between them.
		tempCorners = puzzle.scrollMask.worldCorners;
		return position.x >= tempCorners[0].x && position.x <= tempCorners[2].x && 
			position.y >= tempCorners[0].y && position.y <= tempCorners[2].y;
	}

	public void UpdateScrollView()
	{
		draggable.UpdateScrollView();
    }

	/// <summary>
	/// Unlike Dispose, this destroys the game object immediately and does not dispose the group,
	/// rotation or drag helpers.
	/// </summary>
	public void Clean()
	{
        _sprite.Clean();
		UnityEngine.Object.DestroyImmediate(getGo());
	}

	public void PlayTweenAlpha()
	{
		_tweenAlpha.tweenFactor = 0f;
		_tweenAlpha.PlayForward();
	}

	public void ChangeAplha(float alpha)
	{
		getGo().GetComponent<UIWidget>().alpha = alpha;
	}

	/// <summary>
	/// The curve holds alpha at 0 until time 0.35 and then rises to 1 at 0.4. When the tween
	/// finishes, OnShadow turns the shadow back on.
	/// </summary>
	private void CurveTweenAlpa()
	{
		var frameCount = 3;

		Keyframe[] keyframes = new Keyframe[frameCount];

		keyframes[0].time = 0.0f;
		keyframes[0].value = 0.0f;

		keyframes[1].time = 0.35f;
		keyframes[1].value = 0.0f;

		keyframes[2].time = 0.4f;
		keyframes[2].value = 1.0f;

		_tweenAlpha.animationCurve.keys = keyframes;
	}

	public void OnShadow()
	{
		_sprite.ShadowEnabled = true;
	}

    public void OffShadow()
	{
		_sprite.ShadowEnabled = false;
	}

	public void DoFlash()
	{
		_sprite.DoFlash();
	}

    public void DoAlphaF()
	{
		_sprite.DoAlphaForward();
	}

    public void DoAlphaR()
	{
		_sprite.DoAlphaRevers();
    }
}
