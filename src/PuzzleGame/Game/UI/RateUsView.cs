/*
 * Holds the yes, no and overlay objects of the rate-us dialog prefab for a controller to bind.
 */
using UnityEngine;
using SmartLocalization;
using Shared.Engine.UI;
using PuzzleGame.Game;
using Torvavik.Utils;

namespace PuzzleGame.Game.UI
{
	public class RateUsView : MonoBehaviour
	{
		public GameObject btnYes;
		public GameObject btnNo;
		public GameObject overlay;
	}
}
