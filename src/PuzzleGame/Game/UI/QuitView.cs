/*
 * References for the quit dialog prefab: yes, no and the background overlay.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
	public class QuitView : MonoBehaviour
	{
		public GameObject btnYes;
		public GameObject btnNo;
		public GameObject overlay;
	}
}
