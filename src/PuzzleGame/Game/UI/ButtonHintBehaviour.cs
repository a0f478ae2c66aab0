using UnityEngine;

namespace PuzzleGame.Game.UI
{
    /// <summary>
    /// The backlight button of the game screen: a tap shows or hides the faint picture behind the
    /// board; the choice is saved with the game and shown by the toggle.
    /// </summary>
    public class ButtonHintBehaviour : MonoBehaviour
    {
        /// <summary>
        /// On while the backlight shows; set from the saved state, so it may sit on the button
        /// itself or on a child.
        /// </summary>
        public UIToggle toggle;

        /// <summary>
        /// Called when the help panel opens: listens for taps and applies the saved state.
        /// </summary>
        public void Enable()
        {
            UIEventListener.Get(gameObject).onClick = OnHintClick;
            Show(SaveGameManager.state.hintVisible);
        }

        public void Disable()
        {
            UIEventListener.Get(gameObject).onClick = null;
        }

        private void OnHintClick(GameObject sender)
        {
            bool visible = !SaveGameManager.state.hintVisible;
            SaveGameManager.state.hintVisible = visible;
            SaveGameManager.Save();
            Show(visible);
            Puzzle.sharedInstance.SendBacklighit(visible);
        }

        private void Show(bool visible)
        {
            Puzzle.sharedInstance.hint.ChangeState(visible);
            toggle.value = visible;
        }
    }
}
