/*
 * Holds the restart dialog's yes, no and overlay objects for its controller to wire.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class RestartView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
