using UnityEngine;
using PuzzleGame.Game.UI;

/// <summary>
/// Scene component telling how many screen pixels one UI unit takes: the main camera's pixel
/// height over the UI root's manual height (720 over 360 gives 2).
/// </summary>
public class ScaleFactorBehaviour : MonoBehaviour
{
    public static ScaleFactorBehaviour instance;

    void Awake()
    {
        instance = this;
    }

    public float GetScaleFactor()
    {
        return ServiceLocator.sharedInstance.MainCamera.pixelHeight / (float)NGUIUIManager.GetUIRoot().manualHeight;
    }
}
