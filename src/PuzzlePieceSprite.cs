/*
 * Builds and drives the visible image of one piece. The base widget is swapped for a UISprite, and
 * the piece's rectangle is registered in a normal atlas and a flash atlas. The sprite is anchored
 * to its parent with overlap margins and cloned as a half-transparent black shadow one depth
 * lower. A flash tween switches to the flash atlas and switches back when it finishes.
 * InitDelegates must run before UpdateShadow, which reads width and rotation through those
 * delegates.
 */
using UnityEngine;
using System;
using PuzzleGame.Game.Piece;

public class PuzzlePieceSprite : RectangleObject {

	private UIAtlas _atlas;
	private UIAtlas _atlasChange;
	public TweenFlashingPuzzles TweeFlashingPuzzles;
	public TweenAlpha TweenAlphaPuzzle;
    float shadowDisplacement = 1.5f;
    UISprite _sprite;
    UISprite _shadow;
    public bool IsTweenReverseFinished;
    Func<int> GetPieceWidth;
    Func<RotationDirection> GetPieceRotation;

	public PuzzlePieceSprite (int id, Transform parent, Puzzle puzzle): base(id, puzzle, parent)
	{
		// The base constructor adds a UIWidget. It is destroyed so that the UISprite is the
		// widget, and _widget and _sprite then refer to the same component.
		UnityEngine.Object.Destroy(_widget);
		_widget = _sprite = getGo().AddComponent<UISprite>();
		int segmentIndex = TextureWizard.GetSegmentIndex(this._id);
		_atlas = puzzle.GetAtlas(segmentIndex);
		_atlasChange =  puzzle.GetAtlasForFlash(segmentIndex);
        textureMe(TextureWizard.mappedTextures[segmentIndex], puzzle.getOverlap());
        
	    TweeFlashingPuzzles = getGo().AddComponent<TweenFlashingPuzzles>();
		TweeFlashingPuzzles.enabled = false;
		TweeFlashingPuzzles.duration = 0.8f;
		// The value follows the flash curve: from 0 up to 0.2 and back.
		TweeFlashingPuzzles.from = 0;
		TweeFlashingPuzzles.to = 1;
		TweeFlashingPuzzles.tweenFactor = 0;
		_createCurveTweens();
		// _returnAtlas puts the normal atlas back when the flash ends.
		TweeFlashingPuzzles.AddOnFinished(new EventDelegate(_returnAtlas));
       
		TweenAlphaPuzzle = getGo().AddComponent<TweenAlpha>(); 
		TweenAlphaPuzzle.enabled = false;
		TweenAlphaPuzzle.duration = 0.3f;
		TweenAlphaPuzzle.from = 1;
		// The fade stops at 0.3 alpha, so pieces never become fully invisible.
		TweenAlphaPuzzle.to = 0.3f;
		TweenAlphaPuzzle.tweenFactor = 0;

       
    }

    public bool ShadowEnabled
    {
        get { return _shadow.enabled; }
        set { _shadow.enabled = value; }
    }

    public void Dispose()
    {
        if (TweeFlashingPuzzles != null && TweeFlashingPuzzles.onFinished != null)
        {
            TweeFlashingPuzzles.onFinished.Clear();
        }
        if (TweenAlphaPuzzle != null && TweenAlphaPuzzle.onFinished != null)
        {
            TweenAlphaPuzzle.onFinished.Clear();
        }
        GetPieceRotation = null;
        GetPieceWidth = null;
        UnityEngine.Object.Destroy(_sprite);
        UnityEngine.Object.Destroy(_shadow);
        _sprite = null;
        _shadow = null;
        _atlas = null;
        _atlasChange = null;
    }

	/// <summary>
	/// Unless changeShadow is false, the shadow follows one depth below the sprite.
	/// </summary>
	public void Depth(int depth, bool changeShadow = true)
	{
	    _sprite.depth = depth;
		if(changeShadow)
		{
			_shadow.depth = depth - 1;
		}
	}

	public void MarkParentAsChanged()
	{
		NGUITools.MarkParentAsChanged(_sprite.cachedGameObject);
		NGUITools.MarkParentAsChanged(_shadow.cachedGameObject);
    }

    public void InitDelegates(Func<int> getWidth, Func<RotationDirection> getRotation)
    {
        GetPieceWidth = getWidth;
        GetPieceRotation = getRotation;
    }

	public override string getNamePrefix()
	{
		return "sprite_";
	}
	
	/// <summary>
	/// Edges facing another piece extend outward by extra, in units relative to the parent, while
	/// edges on the puzzle border stay flush. For piece (0,0) of a 4x4 grid with extra 0.2,
	/// anchorMin is (0,0) and anchorMax is (1.2,1.2).
	/// </summary>
	private void textureMe(Texture2D tex, float extra )
	{
        int x = PuzzleGrid.indexToX(_id);
        int y = PuzzleGrid.indexToY(_id);
        int cols = PuzzleGrid.X;
        int rows = PuzzleGrid.Y;
		float left = 	x==0?		0:extra;
		float right = 	x==cols-1?	0:extra;
		float top =		y==0?		0:extra;
		float bottom = 	y==rows-1?	0:extra;

        Vector2 anchorMin = new Vector2(0 - left, 0 - top);
        Vector2 anchorMax = new Vector2(1 + right, 1 + bottom);
        CreateSpriteInAtlas(TextureWizard.helper.GetSpriteRect(_id), ref anchorMin, ref anchorMax);
	}

	public void Clean ()
	{
		_sprite = null;
        _shadow = null;
		_atlas = null;
		_atlasChange = null;
		UnityEngine.Object.DestroyImmediate(_sprite);
		UnityEngine.Object.DestroyImmediate(_shadow);
		UnityEngine.Object.DestroyImmediate(getGo());
	}

    private void CreateSpriteInAtlas(Rect spriteRect, ref Vector2 anchorMin, ref Vector2 anchorMax)
	{
		// The same sprite entry goes into both atlases under one name, so the flash atlas swap
		// keeps spriteName valid.
		UISpriteData sprite = new UISpriteData();
		sprite.name = "piece" + _id;
        sprite.SetRect((int)spriteRect.x, (int)spriteRect.y, (int)spriteRect.width, (int)spriteRect.height);
		_atlas.spriteList.Add(sprite);
		_atlasChange.spriteList.Add(sprite);
		InitSprite(ref anchorMin, ref anchorMax);
	}
	
	private void InitSprite(ref Vector2 anchorMin, ref Vector2 anchorMax)
	{
		_sprite.atlas = _atlas;
		_sprite.spriteName = "piece" + _id;
		_sprite.depth = 5;
		_sprite.MarkAsChanged();
		_sprite.MakePixelPerfect();
        InitSpriteAnchors(_sprite.cachedTransform.parent, _sprite, ref anchorMin, ref anchorMax);
        // The shadow is cloned from this object after anchoring, so it starts with the same sprite
        // and anchors.
        CreateShadow(ref anchorMin, ref anchorMax);
	}

	private void InitSpriteAnchors(Transform parent, UISprite sprite, ref Vector2 anchorMin, ref Vector2 anchorMax)
	{
		sprite.ResetAnchors();
		sprite.leftAnchor.target = parent;
		sprite.rightAnchor.target = parent;
		sprite.bottomAnchor.target = parent;
		sprite.topAnchor.target = parent;
		sprite.leftAnchor.Set(anchorMin.x, 0);
        sprite.rightAnchor.Set(anchorMax.x, 0);
        sprite.bottomAnchor.Set(anchorMin.y, 0);
        sprite.topAnchor.Set(anchorMax.y, 0);
        sprite.ResetAnchors();
		sprite.UpdateAnchors();
		sprite.cachedGameObject.isStatic = true;
	}

    private void CreateShadow(ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        // The clone is parented under this sprite's object without keeping world position, so it
        // sits at the same local place until offsets are applied.
        Transform copy = ((GameObject)UnityEngine.Object.Instantiate(getGo(), Vector3.zero, Quaternion.identity)).transform;
        copy.SetParent(getTransform(), false);
        UnityEngine.Object.Destroy(copy.GetComponent<UIWidget>());
        _shadow = copy.GetComponent<UISprite>();
        // The clone starts at depth 5, so the shadow ends at 4, beneath the sprite.
        _shadow.depth--;
        _shadow.color = new Color32(0, 0, 0, 128);
    }

    public void RotatePiece()
    {
        UpdateShadow();
    }

    /// <summary>
    /// Only the absolute anchor offsets change; the relative anchors keep the overlap margins. A
    /// width of 150 gives offset 3, so NORMAL shifts the shadow right and down by 3.
    /// </summary>
    public void UpdateShadow()
    {
        Vector4 displacement = GetDisplacmentByRotation(GetShadowSize());
        _shadow.leftAnchor.Set(_shadow.leftAnchor.relative, displacement.x);
        _shadow.rightAnchor.Set(_shadow.rightAnchor.relative, displacement.y);
        _shadow.bottomAnchor.Set(_shadow.bottomAnchor.relative, displacement.z);
        _shadow.topAnchor.Set(_shadow.topAnchor.relative, displacement.w);
    }

    private void _createCurveTweens()
    {
        int _keyframesCount = 3;
        Keyframe[] keyframes = new Keyframe[_keyframesCount];
        keyframes[0].time = 0;
        keyframes[0].value = 0;
        keyframes[1].time = 0.4f;
        keyframes[1].value = 0.2f;
        keyframes[2].time = 0.8f;
        keyframes[2].value = 0;
        TweeFlashingPuzzles.animationCurve.keys = keyframes;
    }

	/// <summary>
	/// tweenFactor is reset so that each flash restarts from the start of the curve.
	/// </summary>
	public void DoFlash()
	{
		_sprite.atlasWithoutRedraw = _atlasChange;
		TweeFlashingPuzzles.tweenFactor = 0;
		TweeFlashingPuzzles.PlayForward();
	}
	
	public void DoAlphaForward()
	{
		TweenAlphaPuzzle.PlayForward();
	}
	
	public void DoAlphaRevers()
	{
		TweenAlphaPuzzle.PlayReverse();
	}

	private void _returnAtlas()
	{
		_sprite.atlasWithoutRedraw = _atlas;
	}

    Vector4 GetDisplacmentByRotation(int displacementValue)
    {
        return (float)displacementValue * GetPieceRotation.Invoke().GetDirectionVector();
    }

    /// <summary>
    /// The value is truncated: a width of 100 gives 100 / 75 * 1.5 = 2.
    /// </summary>
    int GetShadowSize()
    {
        return (int)((GetPieceWidth.Invoke() / PuzzleElement.presetPieceSizeWhenOnScroller) * shadowDisplacement);
    }

    private void OnDestroy()
    {
        GetPieceRotation = null;
        GetPieceWidth = null;
    }
}
