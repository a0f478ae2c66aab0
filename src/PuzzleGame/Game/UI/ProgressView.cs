/*
 * Animates a loading indicator by activating one sprite of reporter per frame and hiding the
 * previous one, wrapping at the end. With three sprites, the frames show 0, 1, 2, 0, 1, and so on.
 * The array needs at least one sprite.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class ProgressView : MonoBehaviour
    {
        public UI2DSprite[] reporter;
        int i;
        // Use this for initialization
        void Start()
        {
            i = 0;
        }

        // Update is called once per frame
        void Update()
        {
            if (i < reporter.Length)
            {
                if (i != 0)
                {
                    reporter[i - 1].gameObject.SetActive(false);
                }
                reporter[i].gameObject.SetActive(true);
            }
            else
            {
                i = 0;
                reporter[reporter.Length - 1].gameObject.SetActive(false);
                reporter[i].gameObject.SetActive(true);
            }

            i++;
        }
    }
}
