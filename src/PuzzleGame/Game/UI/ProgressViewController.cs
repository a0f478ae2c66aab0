/*
 * Creates the progress view prefab under the shared UI root and holds the weights that split
 * reported progress between cutting and placing, starting in CUT_N_PLACE mode.
 */
using UnityEngine;
using Shared.Engine.UI;
using PuzzleGame.Game;
using Torvavik.Analytics;
using Torvavik.Utils;

namespace PuzzleGame.Game.UI
{
    public class ProgressViewController : ViewControllerBase
    {
        private ProgressView progressView;
        private UI2DSprite[] animationLoad;

        private float _cuttingWeight;
        private float _placingWeight;

        public ProgressViewController(UIRoot uiRoot)
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PROGRESS_VIEW));
            progressView = viewObject.GetComponent<ProgressView>();
            ReportingMode = Mode.CUT_N_PLACE;

        }
        /// <summary>
        /// Write-only: CUT_N_PLACE gives 0.3 to cutting and 0.7 to placing, and PLACE gives 0 and
        /// 1. Both pairs sum to 1, and any other mode leaves the weights unchanged.
        /// </summary>
        public Mode ReportingMode
        {
            set
            {
                if (value == Mode.CUT_N_PLACE)
                {
                    _cuttingWeight = 0.3f;
                    _placingWeight = 0.7f;
                    return;
                }
                if (value == Mode.PLACE)
                {
                    _cuttingWeight = 0;
                    _placingWeight = 1f;
                }
            }
        }
    }
}
