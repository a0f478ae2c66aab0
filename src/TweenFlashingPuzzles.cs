/*
 * Implements an NGUI tweener that animates a float and writes it to the material's "_Bright"
 * property each time the sprite renders. Components are looked up on first access, which also
 * hooks the render callback. If the atlas has no material, the value is not stored and reads
 * return 0.
 */
using System;
using UnityEngine;

public class TweenFlashingPuzzles : UITweener
{
	/// <summary>
	/// Inspector sliders are limited to the range -1 to 2.
	/// </summary>
	[Range(-1f, 2)]
    public float from;

	[Range(-1f, 2)]
	public float to;

	private bool mCached;

	private Material _material;

	private UISprite _sprite;

	private float _currentValue;

	private string _nameField = "_Bright";

	[Obsolete("Use 'value' instead")]
	public float BrightDelta
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	private void Cache()
	{
		this._sprite = base.GetComponent<UISprite>();

		var atlas = _sprite.atlas;

		_material = atlas.spriteMaterial;

        _sprite.mOnRender += OnRender;

		mCached = true;
	}

    /// <summary>
    /// Passes the current value to the material given by the render callback.
    /// </summary>
    private void OnRender(Material material)
    {
        material.SetFloat(_nameField, _currentValue);
    }

	public float value
	{
		get
		{
			if (!this.mCached)
			{
				this.Cache();
			}
			if (_material != null)
			{
				return _currentValue;
			}
			return 0f;
		}
		set
		{
			if (!this.mCached)
			{
				this.Cache();
			}
			if (_material != null)
			{
				_currentValue = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// The tween factor runs 0 to 1, taking the value from 'from' to 'to'; with from 0.2 and
		// to 0.8, a factor of 0.5 yields 0.5.
		this.value = Mathf.Lerp(from, to, factor);
	}

	public override void SetStartToCurrentValue()
	{
		this.from = this.value;
	}

	public override void SetEndToCurrentValue()
	{
		this.to = this.value;
	}
}
