/*
 * Starts an eased move of the piece to a grid cell, with a duration that grows with the distance,
 * and flags mouse-down on the piece.
 */
using UnityEngine;

public class EasedSnap : MonoBehaviour
{
	public PuzzlePiece piece;
	
	private Vector2 target;
	private Vector2 targetCoordinates;
	private Transform transformation;
	
	public float easingLength = 1.0f;
	public float easingTime = 0.2f;
	
	void Start ()
	{
		transformation = this.transform;
	}
	
	public void snapTo(Vector2 _target)
	{
		this.target = _target;
		targetCoordinates = PuzzleGrid.coordinatesToPosition(this.target);
		
		// leap = easingTime × distance ÷ easingLength; a distance of 2 with the defaults gives
		// 0.4. This needs transformation, which is set in Start.
		float leap = easingTime * (new Vector2(transformation.position.x, transformation.position.y) - targetCoordinates).magnitude / easingLength;	
		piece.easingStart((Vector2)transformation.position, targetCoordinates, leap, target);
		
	}
		
	/// <summary>
	/// Pick up the piece
	/// </summary>
	void Update()
	{
		if( Input.GetMouseButtonDown(0))
		{
			piece.isMouseDown = true;
		}
	}
}
