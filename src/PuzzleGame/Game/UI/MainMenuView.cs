/*
 * References from the main menu prefab: the page grid builder, the shop, settings and video
 * buttons, and the video lock marker.
 */
using UnityEngine;
using Shared.Engine.UI;
using Torvavik.Utils;
using Torvavik.Analytics;

namespace PuzzleGame.Game.UI
{
    public class MainMenuView : ViewBase
	{
		public PagesBuilder pageBuilder;
		public GameObject btnShop;
        public GameObject btnSettings;
        public GameObject btnVideo;
		public GameObject lockVideo;
	}
}
