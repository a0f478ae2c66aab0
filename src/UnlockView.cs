/*
 * Holds the unlock dialog's overlay, close and video buttons.
 */
using UnityEngine;

public class UnlockView  : MonoBehaviour
{
    public GameObject overlay;

    [Header("Unlock")]
    public GameObject btnClose;           
    public GameObject btnOpenVideo;
}
