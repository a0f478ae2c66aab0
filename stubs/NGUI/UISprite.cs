// Stand-in for NGUI's sprite widgets UIBasicSprite (Flip), UISprite (an atlas sprite) and UI2DSprite (an engine Sprite).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally }

    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public Flip flip
    {
        get { return mFlip; }
        set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value) return;
            mAtlas = value;
            // With no sprite chosen yet, the atlas's first sprite is used.
            if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0) mSpriteName = mAtlas.spriteList[0].name;
            MarkAsChanged();
        }
    }

    // Swaps the atlas without marking the widget for a rebuild.
    public UIAtlas atlasWithoutRedraw { set { mAtlas = value; } }

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
    }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null && !string.IsNullOrEmpty(mSpriteName) ? mAtlas.GetSprite(mSpriteName) : null;
    }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }

    // Takes the sprite's own pixel size (padding included).
    public override void MakePixelPerfect()
    {
        var sp = GetAtlasSprite();
        if (sp != null)
        {
            width = sp.width + sp.paddingLeft + sp.paddingRight;
            height = sp.height + sp.paddingTop + sp.paddingBottom;
        }
        base.MakePixelPerfect();
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { if (mSprite != value) { mSprite = value; MarkAsChanged(); } }
    }
}
