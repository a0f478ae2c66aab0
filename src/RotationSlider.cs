/*
 * Connects an on/off slider to the rotation setting. Every change runs ReplacePicture, which swaps
 * the button sprites, saves is_rotation_enabled, updates GameState and calls the one registered
 * listener. SetValue moves the slider from code and remembers that value, so IsEqualWithSaved can
 * later tell whether the user has moved it since.
 */
using UnityEngine;
using System;

public class RotationSlider : MonoBehaviour
{
    public UISprite rotationEnabled;
    public UISprite rotationDisabled;

    public UISlider slider;

    private bool lastSettedValue;

    System.Action buttonsAction;

    private bool isInit;

    private bool settedValue;

    private void Init()
    {
        // Awake runs while isInit is still false, so the slider is looked up here. isInit then
        // stops any later Awake from looking it up again.
        Awake();
        isInit = true;
    }

    private void Awake()
    {
        // Unless Init ran first, this replaces any slider assigned in the inspector with the
        // UISlider on the same object.
        if (!isInit)
            slider = GetComponent<UISlider>();
    }

    void Start()
    {
        slider.onChange.Add(new EventDelegate(ReplacePicture));
    }

    public void AddChangeListener(Action action)
    {
        // Only one listener is kept; each call replaces the previous one.
        buttonsAction = action;
    }

    /// <summary>
    /// A programmatic set does not notify the change listener: neither the slider's own change
    /// nor the refresh at the end.
    /// </summary>
    public void SetValue(bool isEnabled)
    {
        if (isEnabled != IsSliderOn)
            settedValue = true;
        else
            settedValue = false;
        if (isEnabled)
        {
            slider.value = 1f;
            lastSettedValue = true;

        }
        else
        {
            slider.value = 0f;
            lastSettedValue = false;
        }
        // Set again right before ReplacePicture, whatever happened in between, so the listener is
        // skipped. ReplacePicture clears the flag at its end.
        settedValue = true;
        ReplacePicture();
    }

    /// <summary>
    /// Returns the settedValue flag, which ReplacePicture clears at the end of every run.
    /// </summary>
    public bool GetValue()
    {
        return settedValue;
    }

    /// <summary>
    /// Becomes false once the user moves the slider away from the last value SetValue gave it.
    /// </summary>
    public bool IsEqualWithSaved
    {
        get { return lastSettedValue == IsSliderOn; }
    }

    public void ReplacePicture()
    {
        if (IsSliderOn)
        {
            rotationEnabled.spriteName = "button_on_1";
            rotationDisabled.spriteName = "button_off_1";
            rotationDisabled.flip = UIBasicSprite.Flip.Nothing;
            rotationEnabled.flip = UIBasicSprite.Flip.Nothing;

            SettingsManager.SetBoolean("is_rotation_enabled", true);
        }
        else
        {
            rotationEnabled.spriteName = "button_off_1";
            rotationDisabled.spriteName = "button_on_1";
            rotationDisabled.flip = UIBasicSprite.Flip.Horizontally;
            rotationEnabled.flip = UIBasicSprite.Flip.Horizontally;
            SettingsManager.SetBoolean("is_rotation_enabled", false);
        }

        // The listener is called only for changes that did not come from SetValue.
        if (!settedValue && buttonsAction != null)
            buttonsAction();
        settedValue = false;
        GameState.SetRotation(IsSliderOn);
    }

    public bool IsSliderOn
    {
        // Only exactly 1 counts as on; any position in between counts as off.
        get { return slider.value == 1f; }
    }

    void OnDestroy()
    {
        slider.onDragFinished = null;
        slider.onChange.Clear();
    }
}
