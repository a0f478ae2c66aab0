/*
 * Holds a view's go and share buttons and their tween.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class GoNextView : MonoBehaviour {

        public GameObject btnGo;
        public GameObject btnShare;
        public TweenPosition anim;
    }
}
