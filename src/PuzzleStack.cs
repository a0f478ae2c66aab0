/*
 * Keeps the drawing order of pieces by group. activeGroupList orders live group ids from bottom to
 * top. indexStack gives each piece a level from 1 upward, taken from its group's place in that
 * list. rearrangePieces writes these levels into the Depth of on-field pieces. Groups are
 * registered by id through addGroup before any sorting.
 */
using System.Collections.Generic;


public class PuzzleStack
{
	private Puzzle puzzle;

	private int[] indexStack;

	private PiecesGroup[] groupList;

	private List<int> activeGroupList;

	private int size;

	private const float minValue = 1f;

	private const float maxValue = 2f;

	/// <summary>
	/// groupIndex and the four fields below it are scratch values for sortGroupsBySize.
	/// </summary>
	private int groupIndex;

	private int activeGroupSquare;

	private int nextActiveGroupSquare;

	private bool activeGroupLocked;

	private bool nextActiveGroupLocked;

	public PuzzleStack(Puzzle parent, int pieces)
	{
		puzzle = parent;
		size = pieces;
		groupList = new PiecesGroup[pieces];
		activeGroupList = new List<int>(pieces);
		indexStack = new int[pieces];
	    for (var i = 0; i < pieces; i++)
		{
		    indexStack[i] = i + 1;
		    activeGroupList.Add(i);
	    }
	}

	public float getZ(int i)
	{
		// Maps level k to 2 - k/size: with size 10, level 3 gives 1.7. Levels 1 to size give
		// values from just under 2 down to 1.
		var z = -1f * indexStack[i] / size + 1f;
		return 1f + z;
	}

	public int getIntZ(int i)
	{
		// Truncation gives 1 for every level from 1 to size.
		return (int) getZ(i);
	}

	public PiecesGroup getGroup(int groupId)
	{
		return groupList[groupId];
	}

	/// <summary>
	/// Moves the group to the end of the list, which is the top, and shifts the groups after it
	/// down by one: pulling 5 from [2,5,7] gives [2,7,5].
	/// </summary>
	public void pullGroupUp(int groupIndex)
	{
        var num = activeGroupList.IndexOf(groupIndex);
        var i = 0;
		for (i = num; i < activeGroupList.Count - 1; i++)
		{
            activeGroupList[i] = activeGroupList[i + 1];
		}
        activeGroupList[i] = groupIndex;
		updateIndexStack();
	}

	public void pullSmallGroupsUp()
	{
		sortGroupsBySize();
		updateIndexStack();
	}

	public void Dispose()
	{
		activeGroupList.Clear();
		puzzle = null;
	}

	/// <summary>
	/// Drops every active id that no piece still reports as its group id, such as a group merged
	/// into another.
	/// </summary>
	public void updateGroupsList()
	{
		var getPieces = puzzle.getPieces();
        var list = new List<int>(getPieces.Length);
        for (var i = 0; i < getPieces.Length; i++)
        {
            list.Add(i);
        }

	    for (var j = 0; j < getPieces.Length; j++)
		{
	        list.Remove(getPieces[j].getGroupID());
	    }

		foreach (var num in list)
		{
            activeGroupList.Remove(num);
        }
	}

	/// <summary>
	/// The group at list position i gives level i+1 to its on-field members; pieces off the field
	/// keep their old level.
	/// </summary>
	private void updateIndexStack()
	{
		var getPieces = puzzle.getPieces();
        for (var i = 0; i < activeGroupList.Count; i++)
        {
            var members = getActiveGroup(i).getMembers();
            foreach (var num in members)
            {
                if (getPieces[num].onField)
                {
                    indexStack[num] = i + 1;
                }
            }
        }
	}

	/// <summary>
	/// Bubble sort that moves larger groups toward the front, which is the bottom, so small groups
	/// end on top. Among groups of equal size, a locked group moves ahead of an unlocked one.
	/// </summary>
	private void sortGroupsBySize()
	{
		groupIndex = 0;
		for (var i = 0; i < activeGroupList.Count - 1; i++)
		{
		    for (var j = 0; j < activeGroupList.Count - i - 1; j++)
		    {
		        activeGroupSquare = getActiveGroupSquare(j);
		        nextActiveGroupSquare = getActiveGroupSquare(j + 1);
		        activeGroupLocked = isActiveGroupLocked(j);
		        nextActiveGroupLocked = isActiveGroupLocked(j + 1);
		        if (activeGroupSquare < nextActiveGroupSquare)
		        {
		            groupIndex = activeGroupList[j];
		            activeGroupList[j] = activeGroupList[j + 1];
		            activeGroupList[j + 1] = groupIndex;
		        }
		        else if (activeGroupSquare == nextActiveGroupSquare && !activeGroupLocked && nextActiveGroupLocked)
		        {
		            groupIndex = activeGroupList[j];
		            activeGroupList[j] = activeGroupList[j + 1];
		            activeGroupList[j + 1] = groupIndex;
		        }
		    }
		}
	}

	private bool isActiveGroupLocked(int idInActiveGroupList)
	{
	    return this.getActiveGroup(idInActiveGroupList).getLockedStatus();
	}

	private int getActiveGroupSquare(int idInActiveGroupList)
	{
	    return getActiveGroup(idInActiveGroupList).getSquare();
	}

	private PiecesGroup getActiveGroup(int n)
	{
		return groupList[activeGroupList[n]];
	}

	public void addGroup(int id, PiecesGroup group)
	{
		groupList[id] = group;
	}

	/// <summary>
	/// Only pieces on the field get a depth.
	/// </summary>
	public void rearrangePieces()
	{
		var getPieces = puzzle.getPieces();
        for (var i = 0; i < indexStack.Length; i++)
        {
            if (getPieces[i].onField)
            {
                getPieces[i].Depth = indexStack[i];
                getPieces[i].MarkParentAsChanged();
            }
        }
	}

	public int getActiveGroupsCount()
	{
		return activeGroupList.Count;
	}
}
