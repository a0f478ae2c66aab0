/*
 * Holds the settings dialog's overlay, close, language, rate-us, sound slider and sticking
 * controls for SettingsViewController to wire.
 */
using UnityEngine;

public class SettingsView : MonoBehaviour
{
    public GameObject overlay;

    [Header("Settings")]
    public GameObject btnClose;
    public GameObject btnLanguageNext;
    public GameObject btnLanguagePrev;
    public UILabel lableLang;
    public GameObject btnRateUs;
    public UISlider soundSlider;

    public UILabel lableSticking;
    public GameObject btnStickingNext;
    public GameObject btnStickingPrev;
}
