/*
 * Holds references to the game screen's buttons, panels and tweens, which GameViewController wires
 * up and switches on and off.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class GameView : MonoBehaviour
    {
        public GameObject btnRestart;
        public GameObject btnSettings;
        public GameObject btnHome;
        public GameObject helpPanel;
        public GameObject helpPanelOverlay;
        public GameObject btnOpenHelp;
        public ButtonHintBehaviour btnHint;
        public ButtonFilterBehaviour btnFilter;
        public GameObject btnViewHelp;
        public GameObject btnOpenWin;
        public TweenPosition openWin;
        public GameObject tapToContinue;

        /// <summary>
        /// Set to true while the controller has the view shown and false once it has hidden it.
        /// </summary>
        public bool isViewActive;
    }
}
