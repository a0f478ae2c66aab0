/*
 * Base for the puzzle's on-screen objects. It creates a GameObject under a parent on the scroller
 * panel's layer, adds a UIWidget, and offers square or rectangular sizing. The object name is
 * getNamePrefix plus the id. Because the base constructor calls that virtual method, a subclass
 * override such as "piece_" applies before the subclass constructor body runs.
 */
using UnityEngine;

public class RectangleObject
{
	protected int _id;
	protected GameObject _cachedGameObject;
	protected UIWidget _widget;

	public RectangleObject (int id, Puzzle puzzle, Transform parent)
	{
		_id = id;
		this._cachedGameObject = new GameObject(getName());
		_cachedGameObject.layer = puzzle.scrollerScrollView.panel.cachedGameObject.layer;
		// Passing false keeps the parent-relative placement rather than the world position.
		this._cachedGameObject.transform.SetParent(parent.transform, false);
		this._widget = _cachedGameObject.AddComponent<UIWidget>();
	}

	public RectangleObject (int id, Puzzle puzzle, Transform parent, int size):this(id, puzzle, parent)
	{
		setSize(size);
    }

    public virtual string getNamePrefix()
	{
		return "Rectangle_";
	}
	
	public GameObject getGo()
	{
		return this._cachedGameObject;
	}
	
	public Transform getTransform()
	{
		return this._widget.cachedTransform;
	}

	protected string getName()
	{
		return (getNamePrefix()+_id);
	}

	protected void setSize(int size)
	{
		setSize(size, size);
	}

	protected void setSize(int x, int y)
	{
		_widget.width = x;
		_widget.height = y;
	}
}
