/*
 * Holds the pre-game screen's picture, rotation and difficulty toggles, buttons and zoom tweens
 * for StartedGameSettingsViewController.
 */
using Shared.Engine.UI;
using UnityEngine;

public class StartedGameSettingsView : ViewBase
{
	public UITexture pictureTexture;
	public UIToggle[] rotation;
	public UIToggle[] difficult;
	public GameObject btnClose;
	public GameObject btnSettings;
	public GameObject btnStartGame;
	public GameObject picClickAnimation;
	public GameObject OverlayAnimation;
	public TweenPosition tweenPos;
	public TweenScale tweenScale;
}
