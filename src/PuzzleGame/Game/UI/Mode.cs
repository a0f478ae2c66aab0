/*
 * Two modes numbered from 1, so default value 0 names neither.
 */
namespace PuzzleGame.Game.UI
{
	public enum Mode
	{
		CUT_N_PLACE = 1,
		PLACE = 2
	}
}
