/*
 * Tracks a set of piece ids that are picked up, dragged, locked and rotated as one unit. A group
 * starts with only its own id. catchNeighbors grows it by absorbing the whole group of any
 * adjacent piece that sits in the matching relative place, reassigns those pieces to this group,
 * and then removes the merged ids from each member's neighbour list. Pointer and rotation work is
 * forwarded to each member piece, looked up from the puzzle by id. RotateGroup and
 * ReleaseRotatingGroup come in pairs: the first parents members under the pressed piece, and the
 * second undoes that.
 */
using UnityEngine;
using System.Collections.Generic;
public class PiecesGroup
{
	private int _id;
	private Puzzle _puzzle;
	private PuzzlePiece _piece;
	private List<PuzzlePiece> rotatingPiece;
	private PuzzlePiece mainRotatingPiece;
	/// <summary>
	/// Holds piece ids. addMember checks contains first, so ids added through it never repeat.
	/// </summary>
	private int[] _members = new int[1];
	public PiecesGroup( int id, Puzzle puzzle, PuzzlePiece piece)
	{
		_id = id;
		_members[0] = id;
		_puzzle = puzzle;
		_piece = piece;
	}

	public void Dispose()
    {
        _puzzle = null;
        _piece = null;
    }

	public int getID()
	{
		return _id;
	}
	
	public int getGroupSize()
	{
		return _members.Length;
	}

	/// <summary>
	/// Returns one more than the member count, so a group of 3 gives 4.
	/// </summary>
	public int getSquare()
	{
		return _members.Length + 1;
	}

	public bool getLockedStatus()
	{
		return _puzzle.getPiecesLockedStatus(_members);
	}

	public bool hasMembers()
	{
		return _members.Length > 0;
	}

	public bool contains(int id)
	{
		return	ArrayWizard.Contains(_members, id);
	}

	private void addMember(int id)
	{
		if(!contains(id))
		{
			_members = ArrayWizard.Add(_members, id);
		}
	}
	
	private void addMembers(int[] newMembers)
	{
		foreach (int element in newMembers)
		{
			addMember(element);
		}
	}
	
	public void pickUpAt(ref Vector3 pointerPosition)
	{
		// The group's stack entry is raised and zUpdate reorders depths before every member's
		// Depth is set to the puzzle size plus one. With size 100 that is Depth 101, which the
		// PuzzleElement setter turns into widget depth 306.
		_piece.puzzleStack.pullGroupUp(_piece.getGroupID());
		PuzzlePiece[] pieces = getMemberPieces();
		foreach (PuzzlePiece piece in pieces)
		{
			piece.pickUpPieceAt(ref pointerPosition, true);
		}
		
		_piece.puzzle.zUpdate();
		_piece.Depth = _puzzle.getSize() + 1;
		
		foreach (PuzzlePiece piece in pieces)
		{
			piece.Depth = _puzzle.getSize() + 1;
		}
	}

	public void dragTo(ref Vector3 pointerPosition)
	{
		PuzzlePiece[] pieces = getMemberPieces();
		foreach (PuzzlePiece piece in pieces)
		{
			piece.draggable.dragTo(ref pointerPosition);
		}
	}

	public int[] getMembers()
	{
		return _members;
	}	
	
	public PuzzlePiece[] getMemberPieces()
	{
		return _puzzle.getPieces(_members);
	}

	/// <summary>
	/// offset is the displacement of the pieces from their home grid coordinates. An unrotated
	/// candidate must sit at its home coordinates plus offset to join.
	/// </summary>
	public void catchNeighbors(Vector2 offset)
	{
		PuzzlePiece[] pieces = getMemberPieces();
		// Collected ids can repeat when two members share a neighbour; a hit on a piece already in
		// this group is passed over.
		int[] neighbors = new int[0];
		foreach (PuzzlePiece pzl in pieces)
		{
			// Only pieces that still list neighbours are scanned, because OptimizeGroupNeighbors
			// removes neighbours that have already joined.
			if(pzl.NeighborsLeft > 0)
			{
				int[] id = pzl.Neighbors;
				foreach (int n in id)
				{
					if(!contains(n))
					{
						neighbors = ArrayWizard.Add(neighbors, n);
					}
				}
			}
		}

		PuzzlePiece[] puzzlePieces = _puzzle.getPieces(neighbors);

        foreach (PuzzlePiece piece in puzzlePieces)
        {
            // A candidate joins only when it is on the field, belongs to another group and sits in
            // the expected place. Its whole group is merged, not just the piece.
            if (piece.onField && piece.getGroup() != this && IsCoordinatesEquals(piece, ref offset))
            {
                int[] ids = piece.getGroup().getMembers();
                int curr_size = ids.Length;
                addMembers(ids);
                groupAssign(ids, this);
                // The flash covers every member of the merged group when the absorbed group is
                // smaller than the result. For example, absorbing 2 ids into a group of 3 compares
                // 2 with 5.
                if (curr_size < _members.Length)
                {
                    PlayBounceAnimation(_members);
                }
            }
        }
		// Neighbour ids that are now inside the group are removed, so later calls do not test them
		// again.
		OptimizeGroupNeighbors ();
	}

    /// <summary>
    /// Both pieces must share a rotation. When unrotated, the victim is checked against its home
    /// coordinates plus offset. When rotated, its position relative to _piece must equal the
    /// difference of their home coordinates rotated by the negative of the current angle.
    /// </summary>
    private bool IsCoordinatesEquals(PuzzlePiece victim, ref Vector2 offset)
    {
        if (victim.pieceRotation.CurrentRotation != _piece.pieceRotation.CurrentRotation) return false;
        if (_piece.pieceRotation.CurrentRotationInDegrees == 0)
        {
            return (victim.getCoordinates() == (PuzzleGrid.indexToCoordinates(victim.getID()) + offset));
        }
        else
        {
             return (victim.getCoordinates() - _piece.getCoordinates() == PuzzleGrid.RotateCoordinates(-_piece.pieceRotation.CurrentRotationInDegrees, PuzzleGrid.indexToCoordinates(victim.getID()) - PuzzleGrid.indexToCoordinates(_piece.getID())));
        }
    }

	private void OptimizeGroupNeighbors ()
	{
		PuzzlePiece[] pzls = getMemberPieces();

		foreach (PuzzlePiece pzl in pzls) 
		{
			if(pzl.NeighborsLeft > 0)
			{
				int[] pzlNeighbors = pzl.Neighbors;

				foreach (int n in pzlNeighbors) 
				{
					if(contains(n))
					{
						pzl.removeNeighbor(n);
					}
				}
			}
		}
	}

	private bool isTargetLocked(PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces)
		{
			if(piece.locked)
			{
				return true;
			}
		}
		return false;
	}

	private bool isMouseWasDown(PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces)
		{
			if(piece.isMouseDown)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Calls tryToLock on each member that is not yet locked. The group calls this after pieces
	/// join it.
	/// </summary>
	public void UpdateLockStatus()
	{
		foreach (PuzzlePiece pzl in getMemberPieces()) 
		{
			if(!pzl.locked)
			{
				pzl.tryToLock();
			}
		}
	}

	public void PlayBounceAnimation(int[] victims)
	{
		PuzzlePiece[] pieces = _puzzle.getPieces(victims);

		// The flash plays only when some piece in victims has isMouseDown set.
		bool playBounce = isMouseWasDown(pieces);
		if(playBounce)
		{
			foreach (PuzzlePiece pzl in pieces) 
			{
				pzl.DoFlash();
			}
		}

	}

	public void PlayAlpfaAnimation(int[] victims, bool forward)
	{
		PuzzlePiece[] pieces = _puzzle.getPieces(victims);
		
		foreach (PuzzlePiece pzl in pieces) 
		{
			if(forward)
				pzl.DoAlphaF();
			else
				pzl.DoAlphaR();
		}
		
	}

	private void groupAssign(int[] victims, PiecesGroup group)
	{
		// SendJoin is called before the pieces are reassigned. Lock status is then re-evaluated on
		// the receiving group.
		_puzzle.SendJoin();
		
		PuzzlePiece[] pieces = _puzzle.getPieces(victims);
		foreach (PuzzlePiece pzl in pieces) 
		{
			pzl.setGroup(group);
		}

		group.UpdateLockStatus();
	}

    /// <summary>
    /// The list is reused and is emptied only by ReleaseRotatingGroup. Every member gets drag
    /// disabled and IsRotating set. Members other than piece are reparented under its transform
    /// with world position kept, so turning that one transform turns the whole group.
    /// </summary>
    public void RotateGroup(PuzzlePiece piece)
    {
        mainRotatingPiece = piece;
        if (rotatingPiece == null)
        {
            rotatingPiece = new System.Collections.Generic.List<PuzzlePiece>();
        }
        mainRotatingPiece.puzzleStack.pullGroupUp(mainRotatingPiece.getGroupID());
        mainRotatingPiece.puzzle.zUpdate();
        mainRotatingPiece.Depth = _puzzle.getSize() + 1;
        rotatingPiece.AddRange(getMemberPieces());
        foreach (PuzzlePiece neighbour in rotatingPiece)
        {
            neighbour.Depth = _puzzle.getSize() + 1;
            neighbour.draggable.disableDrag();
            neighbour.pieceRotation.IsRotating = true;
            if (neighbour.getID() != mainRotatingPiece.getID())
            {
                neighbour.getTransform().SetParent(mainRotatingPiece.getTransform(), true);
            }
        }
    }

    /// <summary>
    /// Does nothing unless RotateGroup filled the list. Each other member takes the main piece's
    /// rotation and returns to containerField with world position kept. The main piece is released
    /// at its current position, and the list is emptied for the next rotation.
    /// </summary>
    public void ReleaseRotatingGroup()
    {
        if (rotatingPiece != null)
        {
            foreach (PuzzlePiece neighbour in rotatingPiece)
            {
                neighbour.draggable.enableDrag();
                if (neighbour.getID() != mainRotatingPiece.getID())
                {
                    neighbour.pieceRotation.RotateByGroup(mainRotatingPiece.pieceRotation.CurrentRotation);
                    neighbour.getTransform().SetParent(Puzzle.sharedInstance.containerField, true);
                    neighbour.pieceRotation.IsRotating = false;
                }
            }
            mainRotatingPiece.releaseAfterRotation(mainRotatingPiece.getTransform().position);
            rotatingPiece.Clear();
        }
    }
}
