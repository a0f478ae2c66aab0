/*
 * Runs one jigsaw session in a Unity scene: it loads the saved state and the chosen picture, cuts
 * the texture into pieces over several frames, places them, starts play, checks for completion and
 * tears everything down. StartPreparePuzzle starts Prepare, which sizes PuzzleGrid and loads the
 * texture file. LateUpdate then runs TextureWizard's incremental cutting and IncrementalPlacing in
 * capped batches until FinishPlacing sets _ready. A resumed game goes straight to StartGame, while
 * a new one waits for PlayPiecesAnimation, whose last finished tween calls StartGame.
 * sharedInstance, SaveGameManager.state and PuzzleGrid are shared state, and Dispose clears the
 * created resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torvavik.Analytics;
using Torvavik.Advertise;
using Acme.Downloadable;
using Acme.Downloadable.Models;
using PuzzleGame.Game.UI;
using Shared.Engine.UI;

public class Puzzle : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Dispose; IsBorderPieceAvaible reads the piece count through it.
    /// </summary>
    public static Puzzle sharedInstance;
    public SavedGameFile saves;
    public static Action OnPuzzleLoaded;
    public static Action OnTutorialClosed;
    /// <summary>
    /// Caps on loop passes per LateUpdate; because the loops pre-decrement their counters, at most
    /// 63 cutting steps and 11 placing steps run in one frame.
    /// </summary>
    private const int MAX_CUTS_PER_FRAME = 64;
    private const int MAX_PUTS_PER_FRAME = 12;

    public int MovesCount = 0;

    UIAtlas[] _pieceAtlas;
    UIAtlas[] _pieceAtlasForFlash;

    private PuzzlePiece[] puzzlePieces;

    public PuzzleStack puzzleStack;
    public UIWidget scrollMask;
    public UIPanel fieldScrollView;
    public Transform fieldBorder;
    public Transform containerField;
    public Transform containerOverlay;
    public UIScrollView scrollerScrollView;
    public UIGrid containerScroller;
    [HideInInspector]
    public Transform containerScrollerTransform;
    public Transform containerFilter;
    public UIWidget FieldHolder;
    public UIWidget ToolBarHolder;
    public GameObject tapPanel;
    public UIToggle BorderFilterToggle;

    public BackgroundHint hint;
    public DragPreview dragPreview;

    /// <summary>
    /// Becomes true only in FinishPlacing; while it is false and started is set, LateUpdate keeps
    /// driving cutting and placing, and IsGamePlaying reports false.
    /// </summary>
    private bool _ready;
    private bool cutting = false;
    private bool placing = false;
    /// <summary>
    /// Index of the last piece created; FinishCutting sets it to -1 so that the first
    /// IncrementalPlacing call creates piece 0.
    /// </summary>
    private int placed = 0;
    private int piecesCount = 0;

    public bool isFinished = false;
    private bool started = false;
    [HideInInspector]
    public PiecesFilter pieceFilter;
    [HideInInspector]
    public GameViewController uiGameController;
    private ProgressViewController progress;
    private const float overlap = 0.5f;

    public bool IsGamePlaying
    {
        get { return _ready; }
    }

    /// <summary>
    /// Reference-type counter, so every tween callback created in PreparePieceTween decrements one
    /// shared value.
    /// </summary>
    public class IntWrapper
    {
        public IntWrapper(int value)
        {
            Value = value;
        }
        public int Value { get; set; }
    }

    /// <summary>
    /// Ratio of screen pixels to UI units; a 1080-pixel-high camera with manualHeight 720 gives
    /// 1.5.
    /// </summary>
    float scaleFactor
    {
        get { return ServiceLocator.sharedInstance.MainCamera.pixelHeight / (NGUIUIManager.GetUIRoot().manualHeight * 1f); }
    }

    /// <summary>
    /// Converts the banner height from pixels into UI units; with a factor of 1.5, a 150-pixel
    /// banner becomes 100.
    /// </summary>
    private float GetBannerSize()
    {
        return AdvertiseManager.Instance.GetHeightBanner() / scaleFactor;
    }

    private void SetBanner()
    {
        Torvavik.Advertise.AdvertiseManager.Instance.ShowBanner();
    }

    public void DisableBanner()
    {
        Torvavik.Advertise.AdvertiseManager.Instance.HideBanner();
    }

    /// <summary>
    /// Moves the field's right edge and the toolbar's left edge inward by the banner size. The
    /// toolbar's right anchor is set again with its own relative and absolute values.
    /// </summary>
    void PrepareField()
    {
        var bannerHeight = GetBannerSize();
        FieldHolder.rightAnchor.Set(FieldHolder.rightAnchor.relative, FieldHolder.rightAnchor.absolute - bannerHeight);
        ToolBarHolder.leftAnchor.Set(ToolBarHolder.leftAnchor.relative, ToolBarHolder.leftAnchor.absolute - bannerHeight);
        ToolBarHolder.rightAnchor.Set(ToolBarHolder.rightAnchor.relative, ToolBarHolder.rightAnchor.absolute);
    }

    void Awake()
    {
        sharedInstance = this;
        PrepareField();
        SaveGameManager.GetState();
        saves = SaveGameManager.SavedGame;
        // A completed saved puzzle is reset with the current rotation setting instead of being
        // resumed, and the seed is reset on every launch before cutting reads it.
        if (SaveGameManager.state.completed)
        {
            SaveGameManager.Reset(GameState.GetRotation());
        }
        SaveGameManager.state.ResetSeed();
        pieceFilter = containerFilter.GetComponent<PiecesFilter>() as PiecesFilter;
        pieceFilter.setPuzzle(this);
        containerScrollerTransform = containerScroller.transform;
    }
    
    /// <summary>
    /// Start of the loading chain: it shows the progress popup that FinishPlacing later pops, and
    /// it clears _ready so that LateUpdate takes over once the texture coroutine sets started.
    /// </summary>
    public void StartPreparePuzzle(GameViewController uiGameController)
    {
        this.uiGameController = uiGameController;
        progress = new ProgressViewController(NGUIUIManager.GetUIRoot());
        NavigationController.PushViewControllerPopUp(progress);
        _ready = false;
        StartCoroutine(Prepare());
    }

    /// <summary>
    /// Returns true as soon as any listed index refers to a locked piece; an empty list gives
    /// false.
    /// </summary>
    public bool getPiecesLockedStatus(int[]list)
    {
        for (var i = 0; i < list.Length; i++)
        {
            if (puzzlePieces[list[i]].locked) return true;
        }
        return false;
    }

    IEnumerator<WaitForSeconds> Prepare()
    {
        yield return new WaitForSeconds(0.2f);

        // PuzzleGrid must be set up before getSize is called, because the piece count is
        // PuzzleGrid.X times PuzzleGrid.Y.
        var pCount = GameState.getFieldSize();
        PuzzleGrid.init(GetCorners(fieldBorder), pCount.Xcount, pCount.Ycount, true);
        fieldBorder.GetComponent<ResizeableFieldBehaviour>().ResizeField(GetCorners(fieldBorder));

        piecesCount = getSize();
        puzzleStack = new PuzzleStack(this, piecesCount);
        puzzlePieces = new PuzzlePiece[piecesCount];
        if (GameState.isStartedNewGame)
        {
            // For a new game the field scroll view sits at depth -1 during loading; FinishPlacing
            // raises it to 5.
            fieldScrollView.depth = -1;
        }
        // The picture is looked up by the key "alias:index", the same key StartGame uses to mark
        // it as started.
        string texturePath = PictureSave.GetPicture(GameState.PictureSetAlias + ":" + GameState.GetIndex()).TexturePath;
        StartCoroutine(StartTexturePreparation(texturePath));       
    }

    public UIAtlas GetAtlas(int index)
    {
        return _pieceAtlas[index];
    }

    public UIAtlas GetAtlasForFlash(int index)
    {
        return _pieceAtlasForFlash[index];
    }

    /// <summary>
    /// Builds one pair of atlases per mapped texture, so it must run after cutting has filled
    /// TextureWizard.mappedTextures. The two atlases of a pair share that texture but use different
    /// shaders, and the flash atlas starts disabled.
    /// </summary>
    void CreateAtlases()
    {
        var count = TextureWizard.mappedTextures.Length;
        _pieceAtlasForFlash = new UIAtlas[count];
        _pieceAtlas = new UIAtlas[count];
        for (var i = 0; i < count; i++)
        {
            CreateAtlas(i);
        }
    }

    void CreateAtlas(int atlasIndex)
    {
        _pieceAtlasForFlash[atlasIndex] = gameObject.AddComponent<UIAtlas>();
        var flashMat = new Material(Shader.Find("Custom/Brightness"));
        flashMat.SetTexture("_MainTex", TextureWizard.mappedTextures[atlasIndex]);
        _pieceAtlasForFlash[atlasIndex].spriteMaterial = flashMat;
        _pieceAtlasForFlash[atlasIndex].enabled = false;

        _pieceAtlas[atlasIndex] = gameObject.AddComponent<UIAtlas>();
        var material = new Material(Shader.Find("Unlit/Transparent Colored"));
        material.SetTexture("_MainTex", TextureWizard.mappedTextures[atlasIndex]);
        _pieceAtlas[atlasIndex].spriteMaterial = material;
    }

    /// <summary>
    /// Each grid cell is the on-scroller piece size plus 40, so a preset size of 100 gives 140 by
    /// 140 cells.
    /// </summary>
    private void PrepareScroller()
    {
        const int spaceBetweenPieces = 40;
        containerScroller.cellWidth = PuzzleElement.presetPieceSizeWhenOnScroller + spaceBetweenPieces;
        containerScroller.cellHeight = PuzzleElement.presetPieceSizeWhenOnScroller + spaceBetweenPieces;
        containerScroller.Reposition();
        scrollerScrollView.RestrictWithinBounds(true);
    }

    private System.Collections.IEnumerator StartTexturePreparation(string path)
    {
        using (WWW www = new WWW("file://" + path))
        {
            yield return www;
            TextureWizard.LoadTexture(www.texture, path);
            TextureWizard.Reset();
            // Setting cutting and then started lets LateUpdate begin incremental cutting with the
            // saved seed, and finishedPlacing is cleared ahead of the placing phase.
            cutting = true;
            TextureWizard.StartTexturePreparation(0.5f, SaveGameManager.state.seed);
            started = true;
            hint.IsInitializedHintSize = true;
            finishedPlacing = false;
            www.Dispose();
        }
    }

    /// <summary>
    /// Spreads preparation over frames. When IncrementalPreparation reports true, FinishCutting
    /// sets placing, which ends the cut loop and lets placing begin in the same frame. Once
    /// IncrementalPlacing reports true, finishedPlacing is set and FinishPlacing runs on the next
    /// frame; its _ready stops all further work here.
    /// </summary>
    void LateUpdate()
    {
        if (!_ready && started)
        {
            if (cutting)
            {
                int cuts = MAX_CUTS_PER_FRAME;
                while (--cuts > 0 && !placing)
                {
                    if (!TextureWizard.IncrementalPreparation())
                        continue;
                    FinishCutting();
                }
            }
            if (placing)
            {
                if (!finishedPlacing)
                {
                    int puts = MAX_PUTS_PER_FRAME;
                    while (--puts > 0 && !_ready)
                    {
                        if (!IncrementalPlacing())
                            continue;
                        finishedPlacing = true;
                    }
                }
                else
                {
                    FinishPlacing();
                }
            }
        }
    }

    void FinishCutting()
    {
        hint.SetTexture(TextureWizard.originalTexture);
        dragPreview.SetTexture(TextureWizard.originalTexture);
        cutting = false;
        placed = -1;
        placing = true;
        // Atlases are built only now, after cutting has produced the mapped textures.
        CreateAtlases();
    }

    /// <summary>
    /// Creates one piece per call and returns true once placed reaches getSize(). Pieces of a new
    /// game start in the field container, and resumed ones start in the scroller. Depth falls with
    /// index: in a 20-piece puzzle, piece 0 gets 20 and piece 19 gets 1. Each piece is registered
    /// with the save state.
    /// </summary>
    bool IncrementalPlacing()
    {
        placed++;
        if (placed < getSize())
        {
            if(GameState.isStartedNewGame)
                 puzzlePieces[placed] = new PuzzlePiece(this, placed, containerField); 
            else puzzlePieces[placed] = new PuzzlePiece(this, placed, containerScrollerTransform);
            puzzlePieces[placed].SetDepthWithoutShadow(getSize() - placed);
            SaveGameManager.state.AddPiece(placed, puzzlePieces[placed]);

            // The scroller grid is laid out once, when the first piece exists.
            if (placed == 0)
                PrepareScroller();
            return false;
        }
        else
        {
            return true;
        }
    }

    bool finishedPlacing;

    void FinishPlacing()
    {
        for (var i = 0; i < _pieceAtlas.Length; i++)
        {
            _pieceAtlas[i].MarkSpriteListAsChanged();            
        }
        // Clearing progress and popping the navigation stack closes the loading popup pushed by
        // StartPreparePuzzle.
        progress = null;        
        SetBanner();
        Torvavik.Advertise.AdvertiseManager.Instance.PreloadInterstitial();
        NavigationController.PopViewController();
        placing = false;
        _ready = true;
        
        Torvavik.Advertise.AdvertiseManager.Instance.PreloadInterstitial();
        // A new game shows the tap panel and waits for PlayPiecesAnimation; a resumed game starts
        // at once.
        if (GameState.isStartedNewGame)
        {
            fieldScrollView.depth = 5;
            tapPanel.SetActive(true);
        }
        else StartGame();
    }

    /// <summary>
    /// Marks the picture as started, shuffles the scroller and applies random rotation if it is
    /// enabled. It then rebuilds groups and parents and tries to lock every piece before saving.
    /// isStartGame enables the FixedUpdate analytics, and OnPuzzleLoaded is raised last.
    /// </summary>
    void StartGame()
    {
        AdvertiseManager.Instance.ShowInterstitial(); //SHOW INTERSTITIAL
        scrollerScrollView.ResetPosition();

        Picture picture = PictureSave.GetPicture(GameState.PictureSetAlias + ":" + GameState.GetIndex());
        picture.SetStatus(GameState.Mode, ContentEnums.PictureStatusState.STARTED);

        shuffleMembers();
        RotatePieceRandomAtStart();
        collectGroups();
        // Cleared so that the border-complete event in FixedUpdate can fire once.
        isAllBorderGroup = false;
        foreach (PuzzlePiece piece in puzzlePieces)
        {
            piece.draggable.SetParent();
            piece.tryToLock();
        }
        SaveGameManager.UpdateAndSave();        
        isStartGame = true;

        if (OnPuzzleLoaded != null)
            OnPuzzleLoaded();
    }

    /// <summary>
    /// Polls once per second while IsReadyInterstitial returns true, then shows the interstitial.
    /// </summary>
    IEnumerator<WaitForSeconds> WaitInter()
    {
        while (AdvertiseManager.Instance.IsReadyInterstitial())
        {
            yield return new WaitForSeconds(1f);
        }
        AdvertiseManager.Instance.ShowInterstitial();
        yield return null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Drags of pieces in the overlay container are cancelled before the state is saved.
            if (puzzlePieces != null)
                foreach (PuzzlePiece piece in puzzlePieces)
                    if (piece != null && piece.isContainerOverlay())
                        piece.draggable.CancelDraggable();
            if (SaveGameManager.state != null)
                SaveGameManager.Save();
        }
    }
    /// <summary>
    /// Set by SaveGame, so Dispose and OnApplicationQuit together save at most once.
    /// </summary>
    bool saved;

    void OnApplicationQuit()
    {
        if (!saved)
            SaveGame();
    }

    /// <summary>
    /// Stops coroutines, clears the static events and sharedInstance, and saves if that has not
    /// happened yet. It then disposes the hint, the stack and every piece, and destroys each
    /// atlas's texture, material and component before releasing TextureWizard.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();
        saves = null;
        OnPuzzleLoaded = null;
        OnTutorialClosed = null;
        if (!saved)
            SaveGame();

        if (hint != null)
            hint.Dispose();
        if (puzzleStack != null)
            puzzleStack.Dispose();
        puzzleStack = null;

        // destroy puzzlePiece array
        for (var i = 0; i < puzzlePieces.Length; i++)
        {
            if (puzzlePieces[i] != null)
                puzzlePieces[i].Dispose();
        }
        puzzlePieces = null;

        //destroy PieceAtlas 
        int index;
        if (_pieceAtlas != null && _pieceAtlas.Length > 0)
        {
            for (index = 0; index < _pieceAtlas.Length; index++)
            {
                Destroy(_pieceAtlas[index].spriteMaterial.mainTexture);
                _pieceAtlas[index].spriteMaterial.mainTexture = null;
                Destroy(_pieceAtlas[index].spriteMaterial);
                _pieceAtlas[index].spriteMaterial = null;
                Destroy(_pieceAtlas[index]);
            }
            _pieceAtlas = null;
        }

        //destroy FlashAtlas 
        if (_pieceAtlasForFlash != null && _pieceAtlasForFlash.Length > 0)
        {
            for (index = 0; index < _pieceAtlasForFlash.Length; index++)
            {
                Destroy(_pieceAtlasForFlash[index].spriteMaterial.mainTexture);
                _pieceAtlasForFlash[index].spriteMaterial.mainTexture = null;
                Destroy(_pieceAtlasForFlash[index].spriteMaterial);
                _pieceAtlasForFlash[index].spriteMaterial = null;
                Destroy(_pieceAtlasForFlash[index]);
            }
            _pieceAtlasForFlash = null;
        }

        TextureWizard.Dispose();
        sharedInstance = null;
    }

    void SaveGame()
    {
        if (SaveGameManager.state != null)
            SaveGameManager.Save();
        saved = true;
    }
    
    /// <summary>
    /// Waits until the end of the current frame, then stops all coroutines on this component.
    /// </summary>
    IEnumerator<WaitForEndOfFrame> DestroyCoroutine()
    {
        yield return new WaitForEndOfFrame();
        StopAllCoroutines();
    }


    void RotatePieceRandomAtStart()
    {
        // Random rotation applies only to a new game with rotation enabled.
        if (GameState.isStartedNewGame && GameState.GetRotation())
            foreach (PuzzlePiece piece in puzzlePieces)
                piece.pieceRotation.RotateRandom();
    }

    public void PlayPiecesAnimation()
    {
        PreparePieceTween();
    }

    /// <summary>
    /// Flies every piece into the scroller. Each piece is moved to container 0, flagged as picked
    /// by animation and given a world-space tween toward the scroller position, offset vertically
    /// by up to 45% of the mask height either way. Start times are 0.2 s plus 0.01 s per index, so
    /// piece 10 starts at 0.3 s and lands at 0.5 s. The NGUI camera is off until the last tween
    /// ends.
    /// </summary>
    void PreparePieceTween()
    {
        List<TweenPosition> tweenList = new List<TweenPosition>();

        var endPosition = scrollerScrollView.transform.position;
        var itemsCount = new IntWrapper(puzzlePieces.Length);

        var maskBounds = NGUIMath.CalculateAbsoluteWidgetBounds(scrollMask.transform);

        NGUIUIManager.sharedInstance.nguiGamera.enabled = false;

        float start = 0.2f;
        float delay = 0.01f;
        float duration = 0.2f;

        for (var i = 0; i < puzzlePieces.Length; i++)
        {
            puzzlePieces[i].putToContainer(0, true);
            puzzlePieces[i].draggable.SetPickedByAnimation(true);


            TweenPosition tween = puzzlePieces[i].draggable.gameObject.AddComponent<TweenPosition>();
            tween.enabled = false;
            tween.worldSpace = true;
            tween.from = tween.cachedTransform.position;
            tween.to = endPosition - Vector3.up * UnityEngine.Random.Range(-maskBounds.size.y * 0.45f, maskBounds.size.y * 0.45f);
            tween.delay = start + i * delay;
            tween.duration = duration;

            // Each finished tween puts its piece in container 1 and updates the scroll view. The
            // callback that brings the shared counter to zero re-enables the camera, clears and
            // destroys every tween, and calls StartGame.
            tween.SetOnFinished(new EventDelegate(() =>
            {
                var drag = tween.cachedTransform.GetComponent<Draggable>();
                drag.puzzlePiece.draggable.SetPickedByAnimation(false);
                drag.puzzlePiece.putToContainer(1, true);
                drag.UpdateScrollView();

                itemsCount.Value--;
                if (itemsCount.Value == 0)
                {
                    NGUIUIManager.sharedInstance.nguiGamera.enabled = true;

                    while (tweenList.Count > 0)
                    {
                        tweenList[0].onFinished.Clear();
                        Destroy(tweenList[0]);
                        tweenList.Remove(tweenList[0]);
                    }

                    StartGame();
                }
            }));

            tweenList.Add(tween);
            tween.PlayForward();
        }
    }

    public float getOverlap()
    {
        return overlap;
    }

    /// <summary>
    /// Piece count of the current grid; an 8 by 6 grid gives 48.
    /// </summary>
    public int getSize()
    {
        return PuzzleGrid.X * PuzzleGrid.Y;
    }

    public PuzzlePiece[] getPieces()
    {
        return puzzlePieces;
    }

    // Returns array of selected pieces
    public PuzzlePiece[] getPieces(int[] list)
    {
        // Order and duplicates in list carry over to the result, and every index must lie within
        // the pieces array.
        PuzzlePiece[] piecesTempArray = new PuzzlePiece[list.Length];
        int j = 0;
        foreach (int i in list)
        {
            piecesTempArray[j] = puzzlePieces[i];
            j++;
        }
        return piecesTempArray;
    }

    /// <summary>
    /// Completion check, scheduled by collectGroups and by itself. At exactly 10 active groups, an
    /// interstitial is preloaded if the session count of finished puzzles is odd. At 2 or fewer
    /// groups the check reschedules itself after 1 s. At exactly 1 group it closes panels, hides
    /// the banner, schedules finish after 0.05 s and returns true.
    /// </summary>
    public bool finished()
    {
        if (!isFinished)
        {
            if (puzzleStack.getActiveGroupsCount() == 10)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefsConstants.sessionFinishedPuzzles, 0) % 2) == 1)
                    AdvertiseManager.Instance.PreloadInterstitial();
            }
        }

        if (puzzleStack.getActiveGroupsCount() <= 2)
        {
            if (!isFinished)
            {
                Invoke("finished", 1);
            }
        }

        if (!isFinished)
        {
            if (puzzleStack.getActiveGroupsCount() == 1)
            {
                uiGameController.ClosePanelsOnFinish();
                Invoke("finish", 0.05f);
                AdvertiseManager.Instance.HideBanner();
                return true;
            }
        }
        return false;
    }

    void finish()
    {
        // Increments the session count of finished puzzles, which finished uses to choose when to
        // preload an interstitial.
        PlayerPrefs.SetInt(PlayerPrefsConstants.sessionFinishedPuzzles, PlayerPrefs.GetInt(PlayerPrefsConstants.sessionFinishedPuzzles, 0) + 1);
        isFinished = true;
        
        arrangeCompletedPieces();
        CheckBestPuzzleTime();

        SaveGameManager.state.completed = true;
        SaveGameManager.UpdateAndSave();
        fieldBorder.gameObject.SetActive(false);
        NavigationController.PushViewControllerPopUp(new GoNextViewController(GetBannerSize()));
    }
    

    void CheckBestPuzzleTime()
    {         
        ContentLoadManager.SavePictureSave();
    }

    /// <summary>
    /// Each piece is rotated upright, moved to the coordinates of its own ID and made undraggable.
    /// </summary>
    void arrangeCompletedPieces()
    {
        for (int i = 0; i < getSize(); i++)
        {
            puzzlePieces[i].pieceRotation.RotateToNormal();
            puzzlePieces[i].setCoordinates(puzzlePieces[i].getID());
            puzzlePieces[i].draggable.disableDrag();
        }
    }

    /// <summary>
    /// Only pieces whose parent is the scroller take part. With more than 2 such pieces, they are
    /// drawn at random without replacement, and the j-th drawn gets sibling index j and x = j*50;
    /// with 3 pieces the result is a random order at x 0, 50 and 100. The grid is then
    /// repositioned.
    /// </summary>
    public void shuffleMembers()
    {
        List<Transform> list = new List<Transform>();
        int cnt = 0;
        for (int i = 0; i < piecesCount; i++)
        {
            Transform temp = puzzlePieces[i].getGo().transform;
            if (temp.parent.Equals(containerScrollerTransform))
            {
                list.Add(temp);
                cnt++;
            }
        }
        if (cnt > 2)
        {
            int j = 0;
            for (int i = cnt; i > 0; i--)
            {
                Transform tempTransform = list[UnityEngine.Random.Range(0, i)];
                tempTransform.SetSiblingIndex(j);
                tempTransform.localPosition = new Vector3(j * 50f, tempTransform.localPosition.y, tempTransform.localPosition.z);
                j++;
                list.Remove(tempTransform);
            }

        }
        containerScroller.Reposition();
        scrollerScrollView.ResetPosition();

    }

    /// <summary>
    /// For each piece on the field, its offset from its home cell is passed to its group's
    /// catchNeighbors. On a 4-wide grid, piece 5 has home (1,1), so lying at (2,3) it passes (1,2).
    /// Sound is muted for the duration.
    /// </summary>
    void collectGroups()
    {
        var audioSoundStatus = MusicPlayer.isSoundEnabled;
        MusicPlayer.isSoundEnabled = false;

        foreach (PuzzlePiece pc in puzzlePieces)
        {
            if (pc.onField)
            {
                pc.getGroup().catchNeighbors(pc.getCoordinates() - PuzzleGrid.indexToCoordinates(pc.getID()));
            }
        }
            
        zUpdate();
        Invoke("finished", 0.45f);

        MusicPlayer.isSoundEnabled = audioSoundStatus; // востановили настройки звука
    }

    public void zUpdate()
    {
        // Refreshes the group list first, so that the next two calls work on current groups.
        puzzleStack.updateGroupsList();
        puzzleStack.pullSmallGroupsUp();
        puzzleStack.rearrangePieces();
    }

    /// <summary>
    /// Corners of the widget's absolute bounds in the order bottom-left, top-left, top-right,
    /// bottom-right; PuzzleGrid.init uses index 0 as the minimum and index 2 as the maximum.
    /// </summary>
    public Vector3[] GetCorners(Transform trans)
    {
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
        Vector3[] corners = new Vector3[4];
        corners[0] = new Vector3(b.min.x, b.min.y);
        corners[1] = new Vector3(b.min.x, b.max.y);
        corners[2] = new Vector3(b.max.x, b.max.y);
        corners[3] = new Vector3(b.max.x, b.min.y);

        return corners;
    }

    /// <summary>
    /// Visits only border indices: the first and last rows in full, and the first and last cell of
    /// each middle row. With X=4 and Y=3 it checks 0–3, 4, 7 and 8–11. Returns true when any such
    /// piece is not on the field.
    /// </summary>
    public bool IsBorderPieceAvaible()
    {
        bool isBorderPieceAvaible = false;
        int i = 0;
        while (i < getSize() && !isBorderPieceAvaible)
        {
            if (!getPieces()[i].onField)
            {
                if (getPieces()[i].isBorderPiece())
                {
                    isBorderPieceAvaible = true;
                }
            }
            if (i >= PuzzleGrid.X && i % PuzzleGrid.X == 0 && i < sharedInstance.getSize() - PuzzleGrid.X)
                i += PuzzleGrid.X - 1;
            else
                i++;
        }
        return isBorderPieceAvaible;
    }
    
    public bool IsAnyPieceInScroller()
    {
        return (containerScrollerTransform.childCount != 0) ? true : false;
    }

    public bool firstPiece = false;
    public bool isAllBorderGroup = true;
    public bool firstGroup = false;
    public bool isStartGame = false;

    /// <summary>
    /// Once play has started, sends the first-use event when the field container first has exactly
    /// one child. It sends the border-complete event once no border piece remains off the field,
    /// and a flag makes each event fire only once.
    /// </summary>
    void FixedUpdate()
    {
        if (!isStartGame) return;

        #region AppMetrica_Puzzle_First_use_Event_Logic
        if (!firstPiece)
        {
            if (containerField.childCount == 1)
            {
                AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleFirst_use,
                    new string[] { "name", saves.image.ToString(), "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString() });
                firstPiece = true;
            }
        }
        #endregion

        #region AppMetrica_Puzzle_Border_Completed_Event_Logic
        if (!isAllBorderGroup)
        {
            if (!IsBorderPieceAvaible())
            {
                AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleBorderComplete,
                    new string[] { "name", saves.image.ToString(), "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString() });
                isAllBorderGroup = true;
            }
        }
        #endregion
    }

    public void SendFilter(bool value)
    {
        AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleBorderSwitch,
         new string[] { "name", saves.image.ToString(), "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString(), "border", value.ToString() });
    }

    /// <summary>
    /// Sends the first-join event once, and only while the active group count still equals the
    /// piece count.
    /// </summary>
    public void SendJoin()
    {
        #region AppMetrica_Puzzle_First_Join_Event_Logic
        if (!firstGroup && isStartGame && puzzleStack.getActiveGroupsCount() == getSize())
        {
            AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleFirst_join,
                new string[] { "name", saves.image.ToString(), "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString() });
            firstGroup = true;
        }
    }
    #endregion 

    public void SendBacklighit(bool value)
    {
        // Carries the same fields as the other events, plus the package code and the new backlight
        // state.
        AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleBacklightSwitch,
            new string[] {"name", saves.image.ToString(), "package_name", saves.packageCode, "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString(), "backlight", value.ToString() });
    }

    public void SendHelpViewWindow(bool value)
    {
        AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleMinPictureSwitch,
               new string[] { "name", saves.image.ToString(), "package_name", saves.packageCode, "fragments", getSize().ToString(), "rotation", GameState.GetRotation().ToString(), "min_picture", value.ToString() });
    }    
}
