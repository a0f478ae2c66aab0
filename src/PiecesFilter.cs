/*
 * Moves pieces between the puzzle's scroller and filter containers so that only border pieces stay
 * in the scroller, and stores the choice in the save state. setPuzzle must run first, because both
 * filter paths read the puzzle's containers. It reapplies the saved state without saving it again,
 * while ToggleBorderFilterState applies the state and then saves it.
 */
using UnityEngine;

public class PiecesFilter : MonoBehaviour
{
	private Puzzle puzzle;

	public void setPuzzle(Puzzle puzzle)
	{
		this.puzzle = puzzle;
		SetToggleState(SaveGameManager.state.filterEnabled);
	}

	public void ToggleBorderFilterState(bool state)
	{
		SetToggleState(state);
		SaveFilterState(state);
	}

	private void SetToggleState(bool state)
	{
		if(state)
		{
			EnableFilter();
		}
		else
		{
			DisableFilter();
		}
	}

	private void SaveFilterState(bool state)
	{
		SaveGameManager.state.filterEnabled = state;
		SaveGameManager.UpdateAndSave();
	}

	private void DisableFilter()
	{
		// Turning the filter off sends every piece held in containerFilter to container 1 and
		// refreshes its scroll view.
		Draggable[] draggables = puzzle.containerFilter.GetComponentsInChildren<Draggable>();
		foreach (Draggable draggable in draggables)
		{
			draggable.puzzlePiece.putToContainer(1, true);
			draggable.UpdateScrollView();
		}
		if(draggables.Length > 0)
		{
			// The shuffle runs once, through the first piece's puzzle, and is skipped when the
			// container held no draggables.
			draggables[0].puzzlePiece.puzzle.shuffleMembers();
		}
	}

	private void EnableFilter()
	{
		Draggable[] draggables = puzzle.containerScroller.GetComponentsInChildren<Draggable>();
		foreach (Draggable draggable in draggables)
		{
			// Border pieces stay in the scroller, and every other piece moves to container 2.
			if(!draggable.puzzlePiece.isBorderPiece())
			{
				draggable.puzzlePiece.putToContainer(2, true);
			}
		}
		if(draggables.Length > 0)
		{
			draggables[0].puzzlePiece.puzzle.shuffleMembers();
		}
	}
}
