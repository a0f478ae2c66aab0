/*
 * Base widget for a puzzle piece. It is sized to the grid's piece pixel size on creation and
 * remembers that size, divided by the scale factor, as its field size. Helpers switch the widget
 * between that field size and a fixed scroller size of 75.
 */
using UnityEngine;

public class PuzzleElement : RectangleObject
{
	public Puzzle puzzle;
	protected float pieceSizeWhenOnField;
	protected bool isPieceInScrollerShouldBeShrinked = true;
	public static float presetPieceSizeWhenOnScroller = 75;

	public PuzzleElement (int id, Puzzle pzl, Transform container): base(id, pzl, container)
	{
		puzzle = pzl;

		setSize(PuzzleGrid.getPiecePixelSize());

		// Stored in unscaled units: a width of 150 with scale factor 2 gives 75.
		pieceSizeWhenOnField = this._widget.width/ScaleFactorBehaviour.instance.GetScaleFactor();
	}

	public override string getNamePrefix()
	{
		return "piece_";
	}

	public int getID()
	{
		return _id;
	}

	/// <summary>
	/// Each depth level takes three widget depths, leaving room below for a piece's shadow; depth 2
	/// gives 9.
	/// </summary>
	public virtual int Depth
	{
		set
		{
			_widget.depth = (value + 1) * 3;
		}
	}

    /// <summary>
    /// The widget receives a truncated int, but the float is returned unchanged, so 75.6 sets 75
    /// and returns 75.6.
    /// </summary>
    protected float setFitMode(float size)
    {
        this.setSize((int)size);
        return size;
    }

    protected float setFitModeToField()
    {
        return setFitMode(pieceSizeWhenOnField);
    }

    protected float setFitModeToScroller()
    {
		return setFitMode(presetPieceSizeWhenOnScroller);
    }
}
