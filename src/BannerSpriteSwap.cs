/*
 * Shows one sprite from SpriteList at a time, moving to the next one every 60 seconds in an
 * endless coroutine started from Start. A click on the banner's parent object opens a market page
 * whose id comes from URL at the sprite's index, so URL has to line up entry for entry with
 * SpriteList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BannerSpriteSwap : MonoBehaviour 
{

	public Sprite[] SpriteList;
	UI2DSprite sprite;
    public string[] URL;
    int ImageIndex;
    int imageLength;
	void Start () 
	{
		sprite = GetComponent<UI2DSprite>();
        UIEventListener.Get(sprite.parent.gameObject).onClick = Click;
        imageLength = SpriteList.Length;
        StartCoroutine(Swap());
	}
	
    private IEnumerator Swap()
    {
        while (true)
        {
            // The index moves forward before the first sprite is shown. With three sprites the
            // order is 1, 2, 0, 1 and so on; with one sprite it stays at 0.
            if(ImageIndex < imageLength - 1)
            {
                ImageIndex++;
            }
            else
            {
                ImageIndex = 0;
            }
            sprite.sprite2D = SpriteList[ImageIndex];
            yield return new WaitForSeconds(60);
        }
    }

    void Click(GameObject sender)
    {
        Application.OpenURL("market://details?id=" + URL[ImageIndex]);
    }
}
