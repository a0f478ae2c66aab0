using System;
using System.Collections.Generic;
using UnityEngine;
using UnityThreading;

/// <summary>
/// Steps through the sprite names in mSpriteNames from a background thread created from Awake,
/// which hands each step to the main thread once a frame, setting one sprite name per elapsed frame
/// interval, until the component is destroyed.
/// </summary>
public class CustomAnimator : MonoBehaviour
{
    private ActionThread thread;
    private bool isCompleted;

    public int frameIndex;
    #region private members 	

    protected UISprite mSprite;

    /// <summary>
    /// Delta time since last update
    /// </summary>

    protected float mDelta = 0f;

    /// <summary>
    /// Whether the animation will loop
    /// </summary>

    protected bool mLoop = true;

    /// <summary>
    /// Whether to snap to pixels when animating
    /// </summary>

    protected bool mSnap = true;

    /// <summary>
    /// Animation framerate
    /// </summary>

    protected int mFPS = 30;

    /// <summary>
    /// Prefix added to the animation name
    /// </summary>

    protected string mPrefix = "loafing_";

    protected bool mActive = true;

    protected List<string> mSpriteNames = new List<string>();

    /// <summary>
    /// Receives whether the animation has run to the end.
    /// </summary>
    public delegate void Callback(bool isCompleted);
    #endregion
    
    public event Callback callbackCompleted;

    // The engine places the component through this one, so the fields above take their values.
    public CustomAnimator()
    {
    }

    public CustomAnimator(Callback Completed)
    {
        this.callbackCompleted += Completed;
    }

    void Awake()
    {
        if (mSprite == null)
            mSprite = GetComponent<UISprite>();
        // The frames are the atlas's sprites whose names start with the prefix, in name order.
        if (mSprite != null && mSprite.atlas != null)
            foreach (UISpriteData sprite in mSprite.atlas.spriteList)
                if (sprite.name.StartsWith(mPrefix)) mSpriteNames.Add(sprite.name);
        mSpriteNames.Sort();

        RunCreateToBackground();
    }

    void OnDestroy()
    {
        thread.Exit();
    }
	
    /// <summary>
    /// Builds a fresh animator that carries the given callback and starts its background loop.
    /// </summary>
    public static void CustomAnimatorStart(Callback callback)
    {
        CustomAnimator animator = new CustomAnimator(callback);
        animator.RunCreateToBackground();
    }
    private void RunCreateToBackground()
    {
        thread = UnityThreadHelper.CreateThread(CreateStore,true);
    }
    private void CreateStore(ActionThread thread)
    {
        while (!thread.ShouldStop)
        {
            // Each step runs on the main thread, once a frame; the thread waits for it.
            thread.DispatchAndWait(() =>
            {
                // Nothing advances until there are at least two frames and a positive frame rate, so a
                // single sprite is never swapped; nor after the component is destroyed.
                if (!thread.ShouldStop && mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
                {
                    // Capping each step at one second stops a long stall from queuing many frame
                    // advances at once.
                    mDelta += Mathf.Min(1f, RealTime.deltaTime);
                    float rate = 1f / mFPS;

                    // Advances one frame per whole interval held in mDelta. At 30 fps the interval is
                    // about 0.033 s, so a delta of 0.1 s moves three frames.
                    while (rate < mDelta)
                    {
                        mDelta = (rate > 0f) ? mDelta - rate : 0f;

                        // On wrapping to frame 0, a non-looping animation turns itself inactive and
                        // the first frame is not applied.
                        if (++frameIndex >= mSpriteNames.Count)
                        {
                            frameIndex = 0;
                            mActive = mLoop;
                        }
                        if (mActive)
                        {
                            mSprite.spriteName = mSpriteNames[frameIndex];
                            if (mSnap) mSprite.MakePixelPerfect();
                        }
                    }
                }
            });
        }
    }
}
