/*
 * Each rotation's value equals its angle in degrees, usable as an int.
 */
namespace PuzzleGame.Game.Piece
{
	public enum RotationDirection
	{
		NORMAL = 0,
		RIGHT90 = 90,
		RIGHT180 = 180,
		RIGHT270 = 270
	}
}
