/*
 * Holds the store screen's buttons, grid builder, scroll view and arrow sprite for
 * StoreViewController.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class StoreView : MonoBehaviour
    {
        public GameObject btnBack;
        public GameObject btnSettings;
        public GameObject btnScroll;
        public StoreBuilder storeBuilder;
        public UIScrollView scroll;
        public UISprite arrowSprite;
    }
}
