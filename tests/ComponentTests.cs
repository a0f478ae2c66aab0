using System.IO;
using System.Linq;
using System.Reflection;
using PuzzleGame.Game.UI;
using Shared.Engine.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 21: the components that a scene or prefab holds, each placed on a few GameObjects as a
/// scene would hold it (fields set before its Start), then run frame by frame.
/// </summary>
public class ComponentTests
{
    internal static void Fresh()
    {
        EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "puzzle-tests", System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineLoop.PersistentDataPath);
        EngineLoop.Reset();
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The animator's Awake takes the sprite beside it and its atlas's "loafing_" frames; its
    /// thread then steps them once a frame, on the main thread, until the animator is destroyed.
    /// </summary>
    [Fact]
    public void SpriteAnimatorTakesItsSpriteWhenPlaced()
    {
        Fresh();
        UISprite sprite = Child<UISprite>(null, "Spinner");
        sprite.atlas = sprite.gameObject.AddComponent<UIAtlas>();
        sprite.atlas.spriteList = new[] { "idle", "loafing_0", "loafing_1", "loafing_2", "loafing_3", "loafing_4" }.Select(n => new UISpriteData { name = n }).ToList();
        sprite.spriteName = "idle";
        CustomAnimator animator = sprite.gameObject.AddComponent<CustomAnimator>();
        Assert.Same(sprite, typeof(CustomAnimator).GetField("mSprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(animator));
        // Each frame shows the same sprite or the next one.
        string[] shown = Enumerable.Range(0, 30).Select(i => { EngineLoop.Step(); System.Threading.Thread.Sleep(2); return sprite.spriteName; }).ToArray();
        int[] at = shown.Select(n => n == "idle" ? 0 : n[8] - '0').ToArray();
        Assert.True(at.Skip(1).Select((f, i) => (f - at[i] + 5) % 5 <= 1).All(b => b), string.Join(" ", shown));
        Assert.True(shown.Distinct().Count() > 3, string.Join(" ", shown));
        Object.Destroy(animator);
        EngineLoop.Step();
        string last = sprite.spriteName;
        EngineLoop.Run(0.3f);
        System.Threading.Thread.Sleep(20);
        EngineLoop.Run(0.3f);
        Assert.Equal(last, sprite.spriteName);
        Assert.DoesNotContain(EngineLoop.Log, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// The piece flash tween takes its value from its start to its end, here downwards.
    /// </summary>
    [Fact]
    public void FlashTweenRunsFromItsStartToItsEnd()
    {
        Fresh();
        UISprite sprite = Child<UISprite>(null, "Piece");
        sprite.atlas = sprite.gameObject.AddComponent<UIAtlas>();
        sprite.atlas.spriteMaterial = new Material(Shader.Find("Custom/Brightness"));
        TweenFlashingPuzzles flash = sprite.gameObject.AddComponent<TweenFlashingPuzzles>();
        flash.from = 1f;
        flash.to = -1f;
        EngineLoop.Run(0.5f);
        Assert.InRange(flash.value, -0.2f, 0.2f);
        EngineLoop.Run(0.6f);
        Assert.Equal(-1f, flash.value);
    }

    [Fact]
    public void PromoBannerSwapsEveryMinuteAndOpensTheShownApp()
    {
        Fresh();
        UIWidget button = Child<UIWidget>(null, "Promo");
        UI2DSprite sprite = Child<UI2DSprite>(button.gameObject, "Image");
        BannerSpriteSwap swap = sprite.gameObject.AddComponent<BannerSpriteSwap>();
        swap.SpriteList = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), Vector2.zero)).ToArray();
        swap.URL = new[] { "com.a", "com.b", "com.c" };
        EngineLoop.Step();
        Assert.Same(swap.SpriteList[1], sprite.sprite2D);
        UICamera.InjectClick(button.gameObject);
        EngineLoop.Run(60.5f);
        Assert.Same(swap.SpriteList[2], sprite.sprite2D);
        EngineLoop.Run(60f);
        Assert.Same(swap.SpriteList[0], sprite.sprite2D);
        UICamera.InjectClick(button.gameObject);
        Assert.Equal(new[] { "Application.OpenURL market://details?id=com.b", "Application.OpenURL market://details?id=com.a" },
            EngineLoop.Log.Where(l => l.StartsWith("Application.OpenURL")));
    }

    [Fact]
    public void ColliderHiderFollowsTheWidgetsVisibility()
    {
        Fresh();
        UIPanel list = Child<UIPanel>(null, "List");
        list.clipping = UIDrawCall.Clipping.SoftClip;
        UIWidget item = Child<UIWidget>(list.gameObject, "Item");
        item.width = item.height = 100;
        BoxCollider box = item.gameObject.AddComponent<BoxCollider>();
        item.gameObject.AddComponent<BoxColliderHider>();
        item.transform.localPosition = new Vector3(500f, 0f, 0f);
        EngineLoop.Run(0.3f);
        Assert.False(box.enabled);
        item.transform.localPosition = Vector3.zero;
        EngineLoop.Run(0.25f);
        Assert.True(box.enabled);
    }

    /// <summary>
    /// An item in a horizontal list inside a vertical list: the direction that drags first owns
    /// the gesture until release; each drag moves only its own scroll view.
    /// </summary>
    [Fact]
    public void DoubleScrollLetsTheFirstDirectionOwnTheDrag()
    {
        Fresh();
        UIScrollView outer = Child<UIScrollView>(null, "Vertical");
        outer.movement = UIScrollView.Movement.Vertical;
        UIScrollView inner = Child<UIScrollView>(outer.gameObject, "Horizontal");
        outer.restrictWithinPanel = inner.restrictWithinPanel = false;
        GameObject item = Child<UIWidget>(inner.gameObject, "Item").gameObject;
        item.AddComponent<DoubleScrollCreater>().horizontalScrollView = inner;
        EngineLoop.Step();
        Drag(item, new Vector2(40f, 10f), new Vector2(0f, 60f));
        Drag(item, new Vector2(10f, 30f), new Vector2(60f, 0f));
        Assert.Equal(new Vector3(40f, 0f, 0f), inner.transform.localPosition);
        Assert.Equal(new Vector3(0f, 30f, 0f), outer.transform.localPosition);
    }

    private static void Drag(GameObject target, params Vector2[] moves)
    {
        Vector2 at = new Vector2(640f, 360f);
        UICamera.InjectPress(target, at);
        foreach (Vector2 move in moves)
        {
            at += move;
            UICamera.InjectMove(at);
        }
        UICamera.InjectRelease();
    }

    [Fact]
    public void ToolbarTweenTakesItsEndsFromTheLaidOutWidget()
    {
        Fresh();
        UIWidget bar = Child<UIWidget>(null, "ToolBar");
        ToolbarTweenPosition toolbar = bar.gameObject.AddComponent<ToolbarTweenPosition>();
        toolbar.widget = bar;
        toolbar.twp = bar.gameObject.AddComponent<TweenPosition>();
        toolbar.twp.enabled = false;
        toolbar.pos = 200f;
        EngineLoop.Step();
        // The layout moves the widget during the first frame; the ends are taken a frame later.
        bar.transform.localPosition = new Vector3(580f, 10f, 0f);
        EngineLoop.Step();
        Assert.Equal(new Vector3(580f, 10f, 0f), toolbar.twp.from);
        Assert.Equal(new Vector3(780f, 10f, 0f), toolbar.twp.to);
    }

    /// <summary>
    /// The engine stand-in draws no GUI, so the smoothed frame time the label shows is read from
    /// the counter itself: a tenth of the way to each frame's time, then settled on it.
    /// </summary>
    [Fact]
    public void FrameTimeCounterSmoothsTheFrameTime()
    {
        Fresh();
        fps counter = Child<fps>(null, "fps");
        FieldInfo smoothed = typeof(fps).GetField("deltaTime", BindingFlags.Instance | BindingFlags.NonPublic);
        EngineLoop.Step();
        Assert.Equal(0.1 * EngineLoop.FrameTime, (float)smoothed.GetValue(counter), 6);
        EngineLoop.Run(3f);
        Assert.Equal(EngineLoop.FrameTime, (float)smoothed.GetValue(counter), 4);
        counter.SendMessage("OnGUI");
        Assert.DoesNotContain(EngineLoop.Log, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// 0.2 s after start an enabled mask gives its panel the source stretched to the panel's size
    /// (2 px wider), corners kept, centre filled; the next mask reuses it, a disabled one does nothing.
    /// </summary>
    [Fact]
    public void SlicedMaskStretchesItsTextureOverThePanel()
    {
        Fresh();
        SlicedMask.mainMask = null;
        // Each source pixel's colour tells its position.
        Texture2D source = new Texture2D(12, 12);
        for (int y = 0; y < 12; y++)
        {
            for (int x = 0; x < 12; x++)
            {
                source.SetPixel(x, y, new Color(x / 11f, y / 11f, 0f, 1f));
            }
        }
        source.Apply();
        UIPanel first = Mask(source, true), second = Mask(source, true), off = Mask(source, false);
        EngineLoop.Run(0.1f);
        Assert.Null(first.clipTexture);
        EngineLoop.Run(0.2f);
        Texture2D mask = first.clipTexture;
        Assert.Equal(new[] { 302, 200 }, new[] { mask.width, mask.height });
        // Insets left 2, right 3, bottom 1, top 4: corners as in the source, edge bands repeat the
        // source's first inner column or row, the centre takes the pixel just inside the bottom-left.
        for (int y = 0; y < 200; y++)
        {
            for (int x = 0; x < 302; x++)
            {
                bool inX = x >= 2 && x < 299, inY = y >= 1 && y < 196;
                Color expected = inX && inY ? source.GetPixel(3, 2) : source.GetPixel(inX ? 2 : x < 2 ? x : x - 290, inY ? 1 : y < 1 ? y : y - 188);
                Assert.True(expected == mask.GetPixel(x, y), "mask pixel " + x + "," + y);
            }
        }
        Assert.Same(mask, second.clipTexture);
        Assert.Null(off.clipTexture);
    }

    private static UIPanel Mask(Texture2D source, bool enabled)
    {
        UIPanel panel = Child<UIPanel>(null, "Panel");
        panel.clipping = UIDrawCall.Clipping.TextureMask;
        SlicedMask mask = panel.gameObject.AddComponent<SlicedMask>();
        mask.panel = panel;
        mask.maskTexture = source;
        mask.left = 2;
        mask.right = 3;
        mask.bottom = 1;
        mask.top = 4;
        mask.IsEnabled = enabled;
        return panel;
    }

    /// <summary>
    /// Sliding it off swaps the sprites, stores the choice and tells the listener; a value set from
    /// code, changed or not, does the same but does not tell it.
    /// </summary>
    [Fact]
    public void RotationSliderSwapsSpritesAndStoresTheChoice()
    {
        Fresh();
        SettingsManager.SetBoolean("is_rotation_enabled", true);
        GameState.SetRotation(true);
        UISlider slider = Child<UISlider>(null, "Rotation");
        RotationSlider rotation = slider.gameObject.AddComponent<RotationSlider>();
        rotation.rotationEnabled = Child<UISprite>(slider.gameObject, "On");
        rotation.rotationDisabled = Child<UISprite>(slider.gameObject, "Off");
        int told = 0;
        rotation.AddChangeListener(() => told++);
        EngineLoop.Step();
        slider.value = 0f;
        Assert.Equal(new object[] { 1, "button_off_1", "button_on_1", UIBasicSprite.Flip.Horizontally, false, false },
            new object[] { told, rotation.rotationEnabled.spriteName, rotation.rotationDisabled.spriteName, rotation.rotationEnabled.flip, SettingsManager.GetBoolean("is_rotation_enabled"), GameState.GetRotation() });
        rotation.SetValue(true);
        rotation.SetValue(true);
        Assert.Equal(new object[] { 1, "button_on_1", "button_off_1", UIBasicSprite.Flip.Nothing, true, true },
            new object[] { told, rotation.rotationEnabled.spriteName, rotation.rotationDisabled.spriteName, rotation.rotationEnabled.flip, SettingsManager.GetBoolean("is_rotation_enabled"), GameState.GetRotation() });
    }

    [Fact]
    public void YesNoPopupShowsItsTextAndAnswers()
    {
        GameHarness.Boot();
        int yes = 0, no = 0;
        YesNoPopupViewController popup = new YesNoPopupViewController("Delete the progress?", null);
        popup.OnYesClick = () => yes++;
        popup.OnNoClick = () => no++;
        NavigationController.PushViewControllerPopUp(popup);
        GameHarness.Run(0.3f);
        Assert.Same(popup, GameHarness.Top);
        Assert.Contains("Delete the progress?", GameHarness.Labels(popup.viewObject));
        YesNoPopupView view = GameHarness.View<YesNoPopupView>();
        GameHarness.Tap(view.btnYes);
        GameHarness.Tap(view.btnNo);
        GameHarness.Tap(view.overlay);
        Assert.Equal(new[] { 1, 2 }, new[] { yes, no });
    }
}
