using UnityEngine;

namespace PuzzleGame.Game.UI
{
    /// <summary>
    /// The border filter button of the game screen: a tap keeps only the border pieces in the tray
    /// or brings the others back. The state is saved with the game (PuzzleState.filterEnabled) and
    /// shown by Puzzle.BorderFilterToggle, which the pieces read.
    /// </summary>
    public class ButtonFilterBehaviour : MonoBehaviour
    {
        private bool _initialized;

        /// <summary>
        /// Called once the puzzle has loaded: taps count from then on, starting from the saved
        /// state.
        /// </summary>
        public void Init()
        {
            _initialized = true;
            Puzzle.sharedInstance.BorderFilterToggle.value = SaveGameManager.state.filterEnabled;
            UpdateButtonFilterState();
        }

        public void Enable()
        {
            UIEventListener.Get(gameObject).onClick = OnFilterClick;
            if (_initialized)
            {
                UpdateButtonFilterState();
            }
        }

        public void Disable()
        {
            UIEventListener.Get(gameObject).onClick = null;
        }

        /// <summary>
        /// With no border piece left in the tray the filter has nothing to show, so it switches
        /// off and the other pieces come back.
        /// </summary>
        public void UpdateButtonFilterState()
        {
            if (SaveGameManager.state.filterEnabled && !Puzzle.sharedInstance.IsBorderPieceAvaible())
            {
                SetFilter(false);
            }
        }

        /// <summary>
        /// Switching on is refused while no border piece is in the tray; the toggle then shows the
        /// saved state again, should it have flipped itself on the tap.
        /// </summary>
        private void OnFilterClick(GameObject sender)
        {
            bool state = !SaveGameManager.state.filterEnabled;
            if (_initialized && (!state || Puzzle.sharedInstance.IsBorderPieceAvaible()))
            {
                SetFilter(state);
                Puzzle.sharedInstance.SendFilter(state);
            }
            else
            {
                Puzzle.sharedInstance.BorderFilterToggle.value = SaveGameManager.state.filterEnabled;
            }
        }

        private void SetFilter(bool state)
        {
            Puzzle.sharedInstance.BorderFilterToggle.value = state;
            Puzzle.sharedInstance.pieceFilter.ToggleBorderFilterState(state);
        }
    }
}
