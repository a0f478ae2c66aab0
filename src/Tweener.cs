/*
 * Inspector holder pairing a widget with a position tween.
 */
using UnityEngine;

public class Tweener : MonoBehaviour
{
	public UIWidget widget;
	public TweenPosition twp;
}
