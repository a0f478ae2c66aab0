// Stand-in for NGUI's UITexture and UILabel: a widget showing a texture (with its uv rectangle) and a widget showing text.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
        set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
    }

    public override Material material { get { return mMat; } set { if (mMat != value) { mMat = value; MarkAsChanged(); } } }
    public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }

    // Takes the pixel size of the shown part of the texture.
    public override void MakePixelPerfect()
    {
        var tex = mainTexture;
        if (tex != null)
        {
            width = Mathf.RoundToInt(tex.width * mRect.width);
            height = Mathf.RoundToInt(tex.height * mRect.height);
        }
        base.MakePixelPerfect();
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { if (mText != value) { mText = value ?? ""; MarkAsChanged(); } }
    }
}
