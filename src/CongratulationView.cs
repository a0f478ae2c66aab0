/*
 * Holds references to the win dialog's buttons, overlay and labels, which its controller fills.
 */
using UnityEngine;

public class CongratulationView : MonoBehaviour
{
    public GameObject btnHome;
    public GameObject btnRetry;
    public GameObject btnNext;

    public GameObject overlay;


    public UILabel labelPieceCount;
    public UILabel labelRotation;
}
