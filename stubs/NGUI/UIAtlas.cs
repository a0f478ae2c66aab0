// Stand-in for NGUI's UIAtlas and UISpriteData: a material holding a texture and the named sprite rectangles in it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;

    public void SetRect(int x, int y, int width, int height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material mMaterial;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    Dictionary<string, int> mIndex;
    int mIndexedCount = -1;

    public Material spriteMaterial { get { return mMaterial; } set { mMaterial = value; } }
    public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); MarkSpriteListAsChanged(); } }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        if (mIndex == null || mIndexedCount != mSprites.Count) MarkSpriteListAsChanged();
        int i;
        if (mIndex.TryGetValue(name, out i) && i < mSprites.Count && mSprites[i].name == name) return mSprites[i];
        MarkSpriteListAsChanged();
        return mIndex.TryGetValue(name, out i) ? mSprites[i] : null;
    }

    // Rebuilds the name index after the sprite list changed.
    public void MarkSpriteListAsChanged()
    {
        mIndex = new Dictionary<string, int>();
        for (int i = 0; i < mSprites.Count; i++)
            if (mSprites[i] != null && !mIndex.ContainsKey(mSprites[i].name)) mIndex[mSprites[i].name] = i;
        mIndexedCount = mSprites.Count;
    }
}
