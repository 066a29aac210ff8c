/*
 * Runs one match-3 level on a grid of BoardTab cells kept in Tabs[column, row], and publishes
 * itself through the static board field for every other script. Update advances the idle, hint and
 * bonus timers, reads mouse and touch input, shows hints, shuffles when no swap is left, and walks
 * the level through its completion states. StartBoard builds borders, spawn points and the first
 * tokens, then starts a coroutine that every 0.1 seconds drops tokens into free tabs and resolves
 * combinations. Status, the timer fields and Statistics are shared by all of these paths. Tokens,
 * tabs and the UI are reached through their own components and through PoolManager pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using NaughtyAttributes;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class Board : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last Board to wake replaces any earlier one. Several methods here
    /// reach their own fields through it instead of this.
    /// </summary>
    public static Board  board;
    
    //editor
    [Header("Editor")]
    public Camera BoardCamera;

    /// <summary>
    /// Paired with BoardCamera in InterfaceToBoardPos and BoardToInterfacePos, which use viewport
    /// space as the common space between the two cameras.
    /// </summary>
    public Camera InterfaceCamera;
    public Camera CameraBackground;
    /// <summary>
    /// LoadBackground puts the background prefab under this transform, and UnloadBackground
    /// destroys all of its children.
    /// </summary>
    public RectTransform CanvasBackground;
    
    public BoardInfo                 Info;
    public LevelUI                   LevelUI;
    public float                     AparecendoSpeed = 8;
    /// <summary>
    /// Counts down once per valid move while imps exist. When it reaches zero or less, Update grows
    /// one imp and resets it to MovementsToGrowImpCasual or MovementsToGrowImpExpert.
    /// </summary>
    public int                       MovementsToGrowImp = 1;
    /// <summary>
    /// Cleared at the start of ShuffleBoardTokens and set again when the shuffle coroutine ends.
    /// </summary>
    public bool                      SpawnActive = true;

    //config
    [Header("Config")]
    public BoardConfiguration Configuration;
    public BoardEditor        Editor;
    public bool               EditorMode;
    public string             _Background;
    public int                SpawnLevelItemMinSpawn = 4;

    /// <summary>
    /// Set to transform in Awake.
    /// </summary>
    public Transform cachedTransform;

    //runtime
    [Header("Runtime")]

    public List<EditorBoardGoalConfig> Goals;
    public BoardLevelItems GoalsLevelItems;
    public GameObject[]    taskButtons;

    /// <summary>
    /// Indexed [column, row] and sized TotalColunas by TotalLinhas in NewBoard. Tokens fall toward
    /// higher row numbers, so row 0 is the top.
    /// </summary>
    public BoardTab[,]     Tabs;
    public BoardStatistics Statistics;
    public GameObject      Foco;

    /// <summary>
    /// Update only grows imps while ImpList.Count is below 70% of this value.
    /// </summary>
    public int  TotalTokensLivres;
    public bool ShowingHelpSwapMode;
    /// <summary>
    /// True while ShuffleBoardTokens runs. Update skips the no-moves check while it is set.
    /// </summary>
    public bool FazendoShuffle;

#region Timers

    [Header("Timers")]
    public float HintTickCount;
    /// <summary>
    /// Reset to 0 while ParadoTickCount is at most 0.2 seconds, otherwise it accumulates. Past 2
    /// seconds Update looks for a valid move and shuffles if none exists. ShuffleBoardTokens sets
    /// it negative to postpone that check.
    /// </summary>
    public float CheckNoMoreMoves;
    /// <summary>
    /// Advanced by Time.fixedDeltaTime on each playing pass of CheckQuedasCombinacoes.
    /// </summary>
    public float LastLevelItemTickCount;
    /// <summary>
    /// Once it passes 3 seconds, Update sets Statistics.BonusMultiplier back to 1 and restarts this
    /// count.
    /// </summary>
    public float BonusMultiplierTickCount;
    /// <summary>
    /// Both completion thresholds in Update, 0.5 s and 1 s, are measured on this value. Code that
    /// sets it negative, such as -1 or -4, pushes the level finish further back.
    /// </summary>
    public float LastMovementTickCount;
    public float LastSpawnTickCount;
    /// <summary>
    /// Idle time read by the imp growth and no-moves checks. Negative values such as -5 or -10
    /// delay those checks by that many extra seconds.
    /// </summary>
    public float ParadoTickCount;
    public float LastPowerUpTickCount;
    /// <summary>
    /// Counts only while the golden tile goal is past 85% done, and restarts each time the tiles
    /// glow.
    /// </summary>
    public float GlowGoldTileTickCount;

#endregion

    public int ChainedPowerUps = 0;
    
    [Header("KeyLock")]
    public Token Key1;
    public Token Key2;
    public Token Key3;
    public Token Key4;
    public Token Lock1;
    public Token Lock2;
    public Token Lock3;
    public Token Lock4;
    /// <summary>
    /// Set to true by ResetKeyLocks in StartBoard and set to false in JustCompletedEvents.
    /// </summary>
    public bool Key1Locked;
    public bool Key2Locked;
    public bool Key3Locked;
    public bool Key4Locked;
    
    [Header("Runtime")]
    public string            Background;

    public SpriteRenderer     CurrentBackground;
    public LevelGoal          GoldenTileGoal;

    /// <summary>
    /// Starts as bsShowing. StartGame moves it to bsPlaying, the completion check moves it to
    /// bsCompletedWaitFinish, and LevelCompleted then FadeOut leave it at bsNotCompleted.
    /// </summary>
    public BoardStatus Status = BoardStatus.bsShowing;

    public List<Token> TokenList  = new List<Token>();
    /// <summary>
    /// Handle of the CheckQuedasCombinacoes coroutine. StartBoard replaces it and OnDisable stops
    /// it.
    /// </summary>
    Coroutine QuedasCombinacoes;
    /// <summary>
    /// Update compares its Count with TotalTokensLivres. CresceImp picks grow candidates from it.
    /// </summary>
    public List<Token> ImpList    = new List<Token>();

    public List<Token> AnimalsItemsList = new List<Token>();

    /// <summary>
    /// Update lowers each of these two values by the frame time while it is positive.
    /// </summary>
    public static float CanCheckChainExplosion;
    public static float CanCheckComboMaster;

#region Touch

    //touch            
    [Header("Touch")]
    public Ray              RayCast;
    [BoxGroup("Touch")] public Vector3 LastMousePosition;
    /// <summary>
    /// Rebuilt on every ShowHint call and ordered so that the move with the highest QtdeMatch comes
    /// first.
    /// </summary>
    public List<ValidMoviment> ValidMovimentList = new List<ValidMoviment>();

    /// <summary>
    /// Fixed buffer for Physics2D.GetRayIntersectionNonAlloc. That call fills at most the array
    /// length, so only the first 10 hits under the pointer are seen.
    /// </summary>
    public RaycastHit2D[] ItemsOnMousePos = new RaycastHit2D[10];
    public List<Token>    TokensOnMousePos = new List<Token>();

    [BoxGroup("Touch")] public BoardTab TabFocused;
    [BoxGroup("Touch")] public Token    TokenEmFoco;

    /// <summary>
    /// Current selection for the mouse or first finger. Passed by ref to the token touch handlers,
    /// which can replace it.
    /// </summary>
    [BoxGroup("Touch")] public Token TokenTouch1;
    [BoxGroup("Touch")] public Token TokenTouch2;

    [BoxGroup("Touch")] public Token TokenMouseOver;
    [BoxGroup("Touch")] public Token TouchedToken;

    /// <summary>
    /// Set when a press selects a token that was not already selected, so the release of that same
    /// press does not touch it again. Cleared on any frame where the left button is not held.
    /// </summary>
    private bool JustSelectedToken;

#endregion

    public void Awake()
    {
        // Everything else in this class, and other scripts, read the board through this static.
        board                          = this;
        // Info.AvailableTokens starts empty and Statistics is replaced with a fresh object for
        // each Board that wakes.
        Info.AvailableTokens           = new List<string>();
        Statistics                     = new BoardStatistics();
        cachedTransform                = transform;
        BoardStatistics.CoinsAnimating = 0;
    }

    private void ResetKeyLocks()
    {
        // All four keys start locked. JustCompletedEvents is the place in this class that unlocks
        // them.
        Key1Locked = true;
        Key2Locked = true;
        Key3Locked = true;
        Key4Locked = true;
    }

    public void UnloadBackground()
    {
        // DestroyImmediate lowers childCount at once. With Destroy, which only takes effect later
        // in the frame, this loop would never see the count drop.
        while (CanvasBackground.transform.childCount > 0)
        {
            DestroyImmediate(CanvasBackground.transform.GetChild(0).gameObject);
        }
    }

    public void LoadBackground()
    {
        UnloadBackground();
        
        // Needs a prefab under Resources at Prefabs/Backgrounds/bk followed by Info.Background.
        // Its SpriteRenderer becomes CurrentBackground.
        var bg = Instantiate((GameObject) Resources.Load($"Prefabs/Backgrounds/bk{Info.Background}"), CanvasBackground.transform);
        bg.transform.localPosition = Vector3.zero;
        CurrentBackground = bg.GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // Per-frame order: cooldowns and timers first, then the golden tile glow and bonus reset,
        // input, imp growth, hint and no-moves checks, the completion check, and finally the
        // wait-finish sequence.
        if (CanCheckChainExplosion > 0)
            CanCheckChainExplosion -= Time.deltaTime;
        if (CanCheckComboMaster > 0)
            CanCheckComboMaster -= Time.deltaTime;
        LastMovementTickCount += Time.deltaTime;
        ParadoTickCount       += Time.deltaTime;
        BonusMultiplierTickCount += Time.deltaTime;
        LastPowerUpTickCount  += Time.deltaTime;

        // The glow starts only once the completed count is strictly above 85% of the goal. For a
        // goal of 20 that means above 17, so from 18 on, after which the tiles glow every 15
        // seconds.
        if (!board.EditorMode && GoldenTileGoal != null && GoldenTileGoal.Goal.Qtde > 0 && GoldenTileGoal.QtdeCompleted > GoldenTileGoal.Goal.Qtde * 0.85f)
        {
            GlowGoldTileTickCount += Time.deltaTime;
            if (GlowGoldTileTickCount > 15)
            {
                GlowGoldenTile();
                GlowGoldTileTickCount = 0f;
            }
        }

        if (BonusMultiplierTickCount > 3)
        {
            Statistics.BonusMultiplier = 1;
            BonusMultiplierTickCount   = 0;
        }

        // In editor mode input is read here even when the level is not playing.
        if (EditorMode)
        {
            CheckFingers();
        }

        if (isPlaying())
        {
            LastSpawnTickCount += Time.deltaTime;
            CheckFingers();

            // Example: with TotalTokensLivres at 50, imps grow only while ImpList holds fewer than
            // 35 and the board has been idle at least 0.2 seconds.
            if (MovementsToGrowImp <= 0)
            {
                if (ParadoTickCount >= 0.2f && ImpList.Count < TotalTokensLivres * 0.7f)
                {
                    MovementsToGrowImp = Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? Board.MovementsToGrowImpCasual : Board.MovementsToGrowImpExpert;
                    CresceImp();
                }
            }

            if (Status == BoardStatus.bsPlaying)
            {
                // The hint, no-moves and play-time counters freeze while any modal is open or the
                // UI is blocked.
                if (Dialogs.Modals.Count == 0 && !Main.main.IsUiBlocked)
                {
                    if (!LevelUI.HintArrow.gameObject.activeSelf)
                    {
                        HintTickCount += Time.deltaTime;
                    }

                    if (ParadoTickCount <= 0.2f)
                    {
                        CheckNoMoreMoves = 0;
                    }
                    else
                    {
                        CheckNoMoreMoves += Time.deltaTime;
                    }

                    Statistics.TimePlaying += Time.deltaTime;
                    // Time only counts after the first move. HasTimeLeft and JustCompletedEvents
                    // use this value, not TimePlaying.
                    if (Statistics.Movements >=1)
                    {
                        Statistics.TimePlayingAfterFirstMove += Time.deltaTime;
                    }
                }
            }

            // && binds tighter than ||, so in the editor pressing H shows a hint whatever the
            // timer or the MatchHint setting.
            if (HintTickCount > 10 && Main.main.Player.SaveData.MatchHint || Application.isEditor && Input.GetKeyDown(KeyCode.H))
            {
                ShowHint();
                HintTickCount = 0f;
            }

            // All four conditions must hold: 2 seconds of CheckNoMoreMoves, half a second idle, no
            // shuffle running, and more than 3 seconds played.
            if (CheckNoMoreMoves > 2 && ParadoTickCount > 0.5 && FazendoShuffle == false && Statistics.TimePlaying > 3)
            {
                if (EstaTudoRealmenteParado())
                {
                    // ShowHint(true) only reports whether a move exists and does not show the swap
                    // arrow. When it returns false the board is shuffled and the no-moves label is
                    // animated.
                    if (!ShowHint(true))
                    {
                        StartCoroutine(ShuffleBoardTokens(0, Vector3.zero));
                        LevelUI.labelNoValidMoves.gameObject.SetActive(true);
                        LevelUI.labelNoValidMoves.GetComponent<I2.TextAnimation.TextAnimation>().PlayAnim(0);
                        // StartCoroutine runs the shuffle up to its first yield at once, so the
                        // -10 values it sets are overwritten here by -5 and then by the reset
                        // below.
                        ParadoTickCount = -5f;
                    }

                    CheckNoMoreMoves = 0;
                }
                else
                {
                    // Something is still settling, so the idle time restarts. The early return
                    // also skips the completion check for this frame.
                    ParadoTickCount = 0;
                    return;
                }
            }
            
            // Needs every level goal and every level item done, the board playing and the UI not
            // blocked. While the power-up unlock form is shown, completion waits.
            if (LevelUI.instance.LevelGoals.AllCompleted() && GoalsLevelItems.Completed() && Status == BoardStatus.bsPlaying && !Main.main.IsUiBlocked)
            {
                if (LevelUI.formPowerUpUnlocked == null || !LevelUI.formPowerUpUnlocked.gameObject.activeSelf)
                {
                    Status = BoardStatus.bsCompletedWaitFinish;

                    JustCompletedEvents();
                }
            }
        }

        // Runs on each frame in this state, so a new final-explosion coroutine starts every frame
        // until one of them kills a token and sets LastMovementTickCount to -1.
        if (Status == BoardStatus.bsCompletedWaitFinish)
        {
            if (LastMovementTickCount >= 0.5f)
            {
                global::BoardCamera.instance.AcabaZoom();
                StartCoroutine(ExplodePowerUpsFinais());
            }
            
            // A full second with no movement and no visible dialog ends the level. LevelCompleted
            // changes Status, so this branch runs only once.
            if (LastMovementTickCount >= 1f && !Dialogs.IsThereAnyVisible)
            {
                LevelUI.LevelTutorial.PlayingTickCount = 0;
                LevelUI.LevelTutorial.LastHelpTickCount = 0;

                LevelUI.LevelTutorial.CheckHelp();
                LevelCompleted();
            }
        }
    }

    private IEnumerator ExplodePowerUpsFinais()
    {
        // Reads tab.Token on every element of Tabs, so the grid must have no null cells here.
        for(int x=Tabs.GetLowerBound(0);x<=Tabs.GetUpperBound(0);x++){
            for(int y=Tabs.GetLowerBound(1);y<=Tabs.GetUpperBound(1);y++){
                BoardTab tab = Tabs[x,y];
                if (tab.Token)
                {
                    // Matches tokens whose TipoToken has the enum value 12, 13 or 14. The Morrendo
                    // check keeps the coroutines started on later frames from killing the same
                    // token twice.
                    if ((int) tab.Token.Info.TipoToken >= 12 && (int) tab.Token.Info.TipoToken <= 14 && !tab.Token.Morrendo)
                    {
                        tab.Token.Mata(1f, true, true);
                        LastMovementTickCount = -1f;
                        // Kills are spaced 0.05 seconds apart, and each one keeps
                        // LastMovementTickCount below the 0.5 s threshold.
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// A big-rock piece breaks with a pulse, a sound and a gold nugget when none of its eight
    /// neighbours holds its rock piece. A missing neighbour tab ends the check without breaking.
    /// </summary>
    public void UpdateBigRockBorders()
    {
        for(int x=0;x< Info.TotalColunas;x++){
            for(int y=0;y<Info.TotalLinhas;y++){
                BoardTab Tab = Tabs[x, y];
                // Only tokens with the BigRock obstacle pattern are tested. Every tab holding one
                // is checked on each call.
                if (Tab.Token && Tab.Token.PresoPattern == TabObstacle.BigRock)
                {
                    //esquerda acima
                    if (Tab.Left)
                    {
                        // Each neighbour is compared with one fixed piece type: left Bigrock_04,
                        // right 05, up 02, down 07, up-left 01, down-right 08, up-right 03,
                        // down-left 06. An empty neighbour, or any other token there, counts as no
                        // rock.
                        if (!Tab.Left.Token || Tab.Left.Token.Info.TipoToken != TipoToken.Bigrock_04)
                        {
                            if (Tab.Right)
                            {
                                if (!Tab.Right.Token || Tab.Right.Token.Info.TipoToken != TipoToken.Bigrock_05)
                                {
                                    if (Tab.Up)
                                    {
                                        if (!Tab.Up.Token || Tab.Up.Token.Info.TipoToken != TipoToken.Bigrock_02)
                                        {
                                            if (Tab.Down)
                                            {
                                                if (!Tab.Down.Token || Tab.Down.Token.Info.TipoToken != TipoToken.Bigrock_07)
                                                {
                                                    if (Tab.UpLeft)
                                                    {
                                                        if (!Tab.UpLeft.Token || Tab.UpLeft.Token.Info.TipoToken != TipoToken.Bigrock_01)
                                                        {
                                                            if (Tab.DownRight && Tab.UpRight && Tab.DownLeft)
                                                            {
                                                                if ((!Tab.DownRight.Token || Tab.DownRight.Token.Info.TipoToken != TipoToken.Bigrock_08)
                                                                    && (!Tab.UpRight.Token || Tab.UpRight.Token.Info.TipoToken != TipoToken.Bigrock_03)
                                                                    && (!Tab.DownLeft.Token || Tab.DownLeft.Token.Info.TipoToken != TipoToken.Bigrock_06))
                                                                {
                                                                    //ta sozinho!
                                                                    //pulsa...
                                                                    
                                                                    //explode...
                                                                    
                                                                    Tab.Token.Rock.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                                                                    {
                                                                        Tab.Token.Rock.color = Color.white;
                                                                        Tab.Token.Rock.gameObject.SetActive(false);
                                                                        // Clearing PresoPattern removes the obstacle, so
                                                                        // later calls no longer treat this token as rock.
                                                                        Tab.Token.PresoPattern = TabObstacle.None;
                                                                        MasterAudio.PlaySound("sfx_earth_break");
                                                                        PoolManager.Pools["BoardItems"].Spawn("earth_particle",Tab.transform.position,Quaternion.identity);
                                                                        GoldNuggetFound.Spawn(Tab, 200, 0f);
                                                                        board.Statistics.QuebrouBigRock = true;
                                                                    });
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void JustCompletedEvents()
    {
        // Moves left is not clamped and can go below zero, but time left is clamped at 0. Example:
        // TimeLimit 60 with 45.7 s after the first move gives 15 seconds left and 45 recorded.
        Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
        Statistics.MovementsOnLevelCompleted     = Statistics.Movements;

        Statistics.TimeLeftOnLevelCompleted = Mathf.Max(0, Info.TimeLimit - (int) Statistics.TimePlayingAfterFirstMove);
        Statistics.TimeOnLevelCompleted     = (int) Statistics.TimePlayingAfterFirstMove;

        // The four key flags are set false on each pass of the tab loop, so they change only when
        // Tabs has at least one element.
        foreach (BoardTab tab in Tabs)
        {
            Key1Locked = false;
            Key2Locked = false;
            Key3Locked = false;
            Key4Locked = false;
        }

        // Borders are rebuilt before the clearing below.
        CreateBorders();
        foreach (var tab in Tabs)
        {
            // Each -4 sets the wait before the final explosions, which start at 0.5 s, to at least
            // 4.5 seconds from now.
            if (tab.GoldTile > 0)
            {
                tab.KillSpecialTokenIfPossible();
                LastMovementTickCount = -4;
            }

            // Earth and earth-with-nugget tokens are handled by CheckTabObstacle(0) on their tab.
            if (tab.Token && tab.Token.Info.TipoToken == TipoToken.EarthGoldNugget ||
                tab.Token && tab.Token.Info.TipoToken == TipoToken.Earth)
            {
                tab.CheckTabObstacle(0);
                LastMovementTickCount = -4;
            }

            // Level items still on the board are treated as if they had reached the bottom.
            if (tab.Token && tab.Token.Info.TipoToken == TipoToken.LevelItem)
            {
                tab.Token.LevelItemArrivedOnScreenBottom();
                LastMovementTickCount = -4;
            }
        }
        
        LevelUI.instance.SkipGoals();
    }

    //stopped so there is no money for now.
    public IEnumerator GenerateBonusPowerUpFromRemainingMovesLevelCompleted()
    {
        LastMovementTickCount = 0;
        
        // Awards 500 points for each move left unless extra moves were bought. Example: 5 moves
        // left gives 2500.
        if(!Statistics.BoughtExtraMoves)
            ScoreEffect.Spawn(((board.Info.MovementsLimit - board.Statistics.Movements) * 500), this.LevelUI.MovesInterface.transform.position, 1,true);
        
        // Each pass uses up one remaining move by raising Statistics.Movements, so the loop ends
        // when the count reaches MovementsLimit.
        while (board.Statistics.Movements < board.Info.MovementsLimit)
        {
            LastMovementTickCount = 0;
            BonusPowerUp powerUp = PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", this.LevelUI.MovesInterface.transform.position,Quaternion.identity).GetComponent<BonusPowerUp>();
            Token        token   = RandomToken();

            var saveCount = 0;
            // A token is unsuitable if it is null, still appearing, falling, or not a plain Token
            // type. One draw plus up to 10 redraws are tried before giving up.
            bool Unsuitable(Token t) => t == null || t.Aparecendo || t.Caindo || t.Info.TipoToken != TipoToken.Token;
            
            while (Unsuitable(token) && saveCount < 10)
            {
                saveCount++;
                token = RandomToken();
            }
            if (Unsuitable(token))
                token = null;

            if (token)
            {
                // Random.Range with ints excludes the upper bound, so n is 0 to 3. Dynamite gets
                // two of the four values, 50%, and the TNT barrel and bomb get 25% each.
                int n = Random.Range(0, 4);
                TipoToken type = TipoToken.BoardPowerUp_Dynamite;
                switch (n)
                {
                    case 0:
                    case 1:
                        type = TipoToken.BoardPowerUp_Dynamite;
                        powerUp.GetComponent<SpriteRenderer>().sprite = Main.main.LevelSpriteAtlas.GetSprite("dynamite");
                        break;
                    case 2:
                        type = TipoToken.BoardPowerUp_TNTBarrel;
                        powerUp.GetComponent<SpriteRenderer>().sprite = Main.main.LevelSpriteAtlas.GetSprite("tnt_barrel_vertical");
                        break;
                    case 3:
                        type = TipoToken.BoardPowerUp_Bomb;
                        powerUp.GetComponent<SpriteRenderer>().sprite = Main.main.LevelSpriteAtlas.GetSprite("bomb");
                        break;
                }
                powerUp.Animate(token, type);
            }
            else
            {
                // With no suitable target the spawned flyer goes straight back to the pool, but
                // the move is still consumed below.
                PoolManager.Pools["BoardItems"].Despawn(powerUp.transform);
            }

            board.Statistics.Movements++;
            board.LastMovementTickCount = 0;
            
            // The pause happens only when a power-up was sent, so failed draws add no delay.
            if (token)
            {
                yield return new WaitForSeconds(0.15f);
            }
        }
        board.LastMovementTickCount = 0;
        yield return new WaitForSeconds(1);
    }

    //position
    public Vector3 InterfaceToBoardPos(Vector3 position) //from interface to cena
    {
        // The point is mapped through viewport coordinates so that it lands on the same spot of
        // the screen in the other camera.
        return board.BoardCamera.ViewportToWorldPoint(board.InterfaceCamera.WorldToViewportPoint(position));
    }

    public Vector3 BoardToInterfacePos(Vector3 position) //from cena to interface
    {
        return board.InterfaceCamera.ViewportToWorldPoint(board.BoardCamera.WorldToViewportPoint(position));
    }

    public void OnDisable()
    {
        // Stops the falling and matching loop started by StartBoard.
        StopCoroutine(QuedasCombinacoes);
    }

    //CHECK
    public IEnumerator CheckQuedasCombinacoes()
    {
        // Runs until stopped. Each pass drops tokens first and then resolves combinations, so
        // matches are looked for only after that pass's falls.
        while (true)
        {
            if (isPlaying())
            {
                LastLevelItemTickCount += Time.fixedDeltaTime;
                CheckTokensThatNeedFall();
                CheckTokensCombinations();
            }

            // Statistics are refreshed on every pass, even when the board is not playing.
            Statistics.Update();
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    public void CheckFingers()
    {
        // Turns on Unity's mouse simulation for touches before any input is read this frame.
        Input.simulateMouseWithTouches = true;
        var powerupOffset = Vector3.zero;
        // The active power-up's CheckOffSet is added to every pointer position, which moves the
        // point that is hit-tested.
        if (LevelPowerUpBar.instance && LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            powerupOffset = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }
        
        // Fingers 0 and 1 each drive their own selection field. The mouse branch below runs only
        // when no finger is down.
        if (Input.touchCount > 0)
        {
            CheckTouch(0, ref TokenTouch1);
        }
        if (Input.touchCount > 1)
        {
            CheckTouch(1, ref TokenTouch2);
        }

        if (Input.touchCount == 0)
        {
            // Example: pressing token A selects it and sets JustSelectedToken, so the release over
            // A is ignored. If that press left TokenTouch1 on A, pressing A again sets no flag,
            // and its release touches A once more and clears the selection.
            if (Input.GetMouseButtonUp(0))
            {
                RayCast = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffset);
                // The raycast is repeated on each loop check. The count is capped by the 10-slot
                // buffer.
                for (var i = 0; i < Physics2D.GetRayIntersectionNonAlloc(RayCast, ItemsOnMousePos); i++)
                {
                    var item = ItemsOnMousePos[i];
                    if (item.transform.CompareTag("Token"))
                    {
                        TouchedToken = item.transform.GetComponent<Token>();
                        if (!JustSelectedToken && TouchedToken == TokenTouch1)
                        {
                            TouchedToken.OnTokenTouch(ref TokenTouch1);
                            TokenTouch1 = null;
                            TouchedToken = null;
                            JustSelectedToken = false;
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                RayCast = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffset);
                for (var i = 0; i < Physics2D.GetRayIntersectionNonAlloc(RayCast, ItemsOnMousePos); i++)
                {
                    var item = ItemsOnMousePos[i];
                    if (item.transform.CompareTag("Token"))
                    {
                        TouchedToken = item.transform.GetComponent<Token>();
                        // A press on the token that is already selected neither marks a new
                        // selection nor touches it. That case is left to the release branch above.
                        if (TouchedToken != TokenTouch1)
                        {
                            JustSelectedToken = true;
                        }
                        if (TouchedToken != TokenTouch1)
                        {
                            TouchedToken.OnTokenTouch(ref TokenTouch1);
                        }
                        TokenMouseOver = TouchedToken;
                        // Hover tracking below compares the pointer with this press position.
                        LastMousePosition = Input.mousePosition + powerupOffset;
                    }
                    else
                    {
                        TokenMouseOver = null;
                    }
                }
            }
            else if (LastMousePosition != Input.mousePosition + powerupOffset)
            {
                TabFocused = null;
                TokenMouseOver = null;
                RayCast = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffset);
                for (var i = 0; i < Physics2D.GetRayIntersectionNonAlloc(RayCast, ItemsOnMousePos); i++)
                {
                    var item = ItemsOnMousePos[i];
                    // A tab takes focus only when the pointer is not over a UI element and the
                    // board is playing or in editor mode.
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        if (Status == BoardStatus.bsPlaying || EditorMode)
                        {
                            if (item.transform.GetComponent<BoardTab>())
                            {
                                TabFocused = item.transform.GetComponent<BoardTab>();
                            }
                        }
                    }

                    if (item.transform.CompareTag("Token") && TokenMouseOver != item.transform.GetComponent<Token>())
                    {
                        TokenMouseOver = item.transform.GetComponent<Token>();
                        // Dragging onto a different token with the button held passes the current
                        // selection to that token's enter handler.
                        if (TokenMouseOver && Input.GetMouseButton(0))
                        {
                            TokenMouseOver.OnTokenTouchEnter(ref TokenTouch1);
                        }
                    }
                }
            }
        }

        // Releasing the button ends the press, so the next press can mark a fresh selection.
        if (!Input.GetMouseButton(0))
        {
            JustSelectedToken = false;
        }
    }

    /// <summary>
    /// Began touches the token under the finger; Moved enters the token it moves onto.
    /// </summary>
    public void CheckTouch(int _Finger, ref Token _TokenTouch)
    {
        var powerupOffset = Vector2.zero;
        if (LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            powerupOffset = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }

        // Began and Moved are checked separately. Ended, Stationary and Canceled phases do nothing
        // here.
        if (Input.GetTouch(_Finger).phase == TouchPhase.Began)
        {
            RayCast = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + powerupOffset);
            for (var i = 0; i < Physics2D.GetRayIntersectionNonAlloc(RayCast, ItemsOnMousePos); i++)
            {
                var item = ItemsOnMousePos[i];
                if (item.transform.CompareTag("Token"))
                {
                    TouchedToken = item.transform.GetComponent<Token>();
                    TouchedToken.OnTokenTouch(ref _TokenTouch);
                }
            }
        }

        if (Input.GetTouch(_Finger).phase == TouchPhase.Moved)
        {
            RayCast = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + powerupOffset);
            for (var i = 0; i < Physics2D.GetRayIntersectionNonAlloc(RayCast, ItemsOnMousePos); i++)
            {
                var item = ItemsOnMousePos[i];
                if (item.transform.CompareTag("Token"))
                {
                    TouchedToken = item.transform.GetComponent<Token>();
                    board.TokenMouseOver = TouchedToken;
                    // Enter is skipped while the finger stays over the token that is already
                    // selected.
                    if (TouchedToken != _TokenTouch)
                    {
                        TouchedToken.OnTokenTouchEnter(ref _TokenTouch);
                    }
                }
            }
        }
    }

    private void LevelCompleted()
    {
        // FadeOut, called next, overwrites Status with bsNotCompleted, so that is the value this
        // method leaves behind.
        Status = BoardStatus.bsCompleted;
        LevelUI.Hide();
        FadeOut();
        MasterAudio.PlaySound("sfx-frame-show",1f,null,2);
        LevelUI.HideInterface(true);
        // The level-completed dialog is shown with a 1.5 delay after the interface is hidden.
        Dialogs.ShowDialog(LevelUI.formLevelCompleted.GetComponent<Dialog>(), 1.5f,null);

        // The cloud log runs on Main's coroutine runner, so it does not depend on this Board
        // staying active.
        if (Main.main.Config.LogLevelsInfoOnTheCloud)
        {
            Main.main.StartCoroutine(FireBaseLog.Instance.Log(this));
        }

        // Analytics gets the game mode, the move count recorded at completion and the final score,
        // under the current level number.
        var logSuccessfullLevelDictionary = new Dictionary<string, object>();
        logSuccessfullLevelDictionary.Add("GameMode", Main.main.Player.SaveData.GameMode.ToString());
        logSuccessfullLevelDictionary.Add("Movements", Statistics.MovementsOnLevelCompleted);
        logSuccessfullLevelDictionary.Add("Score", Statistics.Score);
        AnalyticsEvent.LevelComplete(Main.main.Player.SaveData.CurrentLevel, logSuccessfullLevelDictionary);
    }

    public void CheckTokensCombinations()
    {
        // First pass: every tab records what its token combines with. Nothing is removed yet.
        for (int x = 0; x < Info.TotalColunas - 1; x++)
        {
            for (int y = 0; y < Info.TotalLinhas - 1; y++)
            {
                if (Tabs[x, y] != null)
                {
                    Tabs[x, y].CheckCombinadosCom();
                }
            }
        }

        // Second pass: only tokens combining with more than one other run their combination.
        // Because all the marking is finished first, removing tokens here cannot change the
        // matches found in the first pass.
        for (int x = 0; x < Info.TotalColunas - 1; x++)
        {
            for (int y = 0; y < Info.TotalLinhas - 1; y++)
            {
                if (Tabs[x, y] != null && Tabs[x, y].Token != null && Tabs[x, y].Token.CombinandoComTotal > 1)
                {
                    Tabs[x, y].Token.FazCombinacao();
                }
            }
        }
    }

    public void NewBoard()
    {
        // Inicializa o board vazio
        if (Tabs != null)
        {
            // Old tabs and their tokens are returned to the pool picked by EditorMode before the
            // grid is rebuilt.
            foreach (BoardTab tab in Tabs)
            {
                if (tab)
                {
                    if (tab.Token)
                    {
                        PoolManager.Pools[EditorMode ? "BoardItemsEditor" : "BoardItems"].Despawn(tab.Token.transform);
                    }

                    PoolManager.Pools[EditorMode ? "BoardItemsEditor" : "BoardItems"].Despawn(tab.transform);
                }
            }
        }

        // The new array gets its size from Info, so Info must hold the new dimensions before this
        // call.
        Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];

        for (var x = 0; x < Info.TotalColunas; x++)
        {
            for (var y = 0; y < Info.TotalLinhas; y++)
            {
                BoardTab item = PoolManager.Pools[EditorMode ? "BoardItemsEditor" : "BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
                item.transform.parent = transform;
                // Each tab is parented to the board and then initialised with its own column and
                // row.
                item.Init(this, x, y);

                Tabs[x, y] = item;
            }
        }

        // Level item goals are reset along with the grid.
        GoalsLevelItems = new BoardLevelItems();
        BoardEditor.instance.ShuffleTokens();
    }

    //tokens logic
    private void FillWithTokens()
    {
        for (int x = 0; x < Info.TotalColunas - 1; x++)
        {
            for (int y = 0; y < Info.TotalLinhas - 1; y++)
            {
                // Spawns a plain token only in a visible tab that holds nothing and is not flagged
                // to start empty.
                if (Tabs[x, y].Visible && !Tabs[x, y].TemAlgo() && !Tabs[x,y].Emptyatstart)
                {
                    Tabs[x, y].SpawnToken(false, TipoToken.Token);
                }
            }
        }
    }

    public Token BoardTokenInColunaLinha(int col, int row)
    {
        // Returns null for coordinates off the grid, empty tabs and invisible or locked tabs. The
        // hint and shuffle scans can probe past the edges without checking first.
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            if (Tabs[col, row].TemAlgo() && !Tabs[col, row].IsInvisibleOrLocked(false))
            {
                return Tabs[col, row].Token;
            }
        }

        return null;
    }

    public bool BoardTokenInColunaLinhaGrowImp(int col, int row)
    {
        // True only when a reachable token exists and its GrowImp call succeeds.
        Token _token = BoardTokenInColunaLinha(col, row);
        if (_token != null)
        {
            if (_token.GrowImp())
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo)
    {
        // Unlike BoardTokenInColunaLinha, this check does not reject invisible or locked tabs.
        // Off-grid coordinates return false.
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            return (Tabs[col, row].TemAlgo() && Tabs[col, row].Token.Info.TipoToken == _tipo);
        }

        return false;
    }

    public BoardTab BoardTabinColunaLinha(int col, int row)
    {
        // Returns the tab even when it is invisible. Off-grid coordinates return null.
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            return Tabs[col, row];
        }

        return null;
    }

    public void ShuffleUntilNoMoreMatchs()
    {
        // tentativas is shared by every cell and never reset. Once 10000 passes are used up, each
        // remaining cell gets a single pass.
        int  col                  = 0, row = 0, tentativas = 0;
        bool deuMatch             = false;

        for (col = Info.TotalColunas - 1; col >= 0; col--)
        {
            for (row = Info.TotalLinhas - 1; row >= 0; row--)
            {
                if (Tabs[col, row].Visible && !Tabs[col, row].Emptyatstart && Tabs[col, row].TemToken())
                {
                    do
                    {
                        deuMatch = false;
                        // Looks for three of the same TokenID running right from this cell. A
                        // plain token changes the next cell, any other type changes itself, and
                        // the check then repeats on this cell.
                        if (BoardTokenInColunaLinha(col + 1, row) != null && BoardTokenInColunaLinha(col + 2, row) != null)
                        {
                            if (BoardTokenInColunaLinha(col + 1, row).TokenID == Tabs[col, row].Token.TokenID &&
                            BoardTokenInColunaLinha(col + 2, row).TokenID == Tabs[col, row].Token.TokenID)
                            {
                                if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
                                {
                                    Tabs[col + 1, row].Token.TrocaTipo();
                                }
                                else
                                {
                                    Tabs[col, row].Token.TrocaTipo();
                                }

                                deuMatch = true;
                            }
                        }

                        // Same test running down the column, using the cells at row+1 and row+2.
                        if (BoardTokenInColunaLinha(col, row + 1) != null && BoardTokenInColunaLinha(col, row + 2) != null && BoardTokenInColunaLinha(col, row + 1).TokenID == Tabs[col, row].Token.TokenID &&
                            BoardTokenInColunaLinha(col, row + 2).TokenID == Tabs[col, row].Token.TokenID)
                        {
                            if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
                            {
                                Tabs[col, row + 1].Token.TrocaTipo();
                            }
                            else
                            {
                                Tabs[col, row].Token.TrocaTipo();
                            }

                            deuMatch = true;
                        }

                        tentativas++;
                    } while (deuMatch && tentativas < 10000);
                }
            }
        }
    }

#region Border

    private bool EmptyTab(int Acol, int Arow)
    {
        // Off-grid cells count as empty, so tabs on the grid's outer edge get borders toward the
        // outside.
        if ((Acol > Info.TotalColunas - 1) || (Arow > Info.TotalLinhas - 1) || (Acol < 0) || (Arow < 0))
        {
            return true;
        }

        return Tabs[Acol, Arow].IsInvisibleOrLocked(false);
    }

    private bool TemEstaBorda(string ABorda, int Acol, int Arow)
    {
        // Off-grid cells never match. A match is Border1, Border2 or the name of the tab's current
        // sprite.
        if ((Acol > Info.TotalColunas - 1) || (Arow > Info.TotalLinhas - 1) || (Acol < 0) || (Arow < 0))
        {
            return false;
        }

        if (Tabs[Acol, Arow].Border1 == ABorda ||
            (Tabs[Acol, Arow].TabSprite.sprite && Tabs[Acol, Arow].TabSprite.sprite.name == ABorda) ||
            Tabs[Acol, Arow].Border2 == ABorda)
        {
            return true;
        }

        return false;
    }

    public void CreateBorders()
    {
        //limpa todos os objetos de border pra depois resetar

        for (int y = 0; y <= Info.TotalLinhas - 1; y++)
        {
            for (int x = 0; x <= Info.TotalColunas - 1; x++)
            {
                Tabs[x, y].Border1   = "";
                Tabs[x, y].Border2   = "";
                Tabs[x, y].Quina1    = false;
                Tabs[x, y].Quina2    = false;
                Tabs[x, y].Quina3    = false;
                Tabs[x, y].Quina4    = false;
                
                Tabs[x, y].border1Sprite.gameObject.SetActive(false);
                Tabs[x, y].border2Sprite.gameObject.SetActive(false);
                Tabs[x, y].border3Sprite.gameObject.SetActive(false);
                Tabs[x, y].border4Sprite.gameObject.SetActive(false);
                
                if (EditorMode)
                {
                    //normaliza os sprites que viraa grade
                    if (Tabs[x, y].IsInvisibleOrLocked(false))
                    {
                        Tabs[x, y].SetTabSprite(Main.main.LevelSpriteAtlas.GetSprite("tab_grid"));
                    }
                    else
                    {
                        Tabs[x, y].SetTabSprite(Tabs[x, y].CurrentTileSprite);
                    }
                }
                else
                {
                    Tabs[x, y].SetTabSprite(Tabs[x, y].CurrentTileSprite);
                }

                // The z angle is set to 360 minus the tab's z angle. Example: a tab at 90 gives
                // 270.
                Tabs[x, y].border2Sprite.transform.localEulerAngles = new Vector3(Tabs[x, y].transform.localEulerAngles.x, Tabs[x, y].transform.localEulerAngles.y, 360 - Tabs[x, y].transform.localEulerAngles.z);
            }
        }

        // Second pass: each empty tab takes a border name from which of its four neighbours are
        // filled. The checks run in order and a later match overwrites an earlier one.
        for (int x = 0; x <= Info.TotalColunas - 1; x++)
        {
            for (int y = 0; y <= Info.TotalLinhas - 1; y++)
            {
                // This if has no braces, so it guards the whole if statement that follows.
                if (Tabs[x, y])
                
                if (EmptyTab(x, y)) //tab vazio
                {
                    //cima para baixo
                    if (!EmptyTab(x - 1, y) && !EmptyTab(x, y + 1) && EmptyTab(x + 1, y))
                    {
                        Tabs[x, y].Border1 = "b12";
                    }

                    //baixo para cima
                    if (EmptyTab(x - 1, y) && !EmptyTab(x, y + 1) && !EmptyTab(x + 1, y))
                    {
                        Tabs[x, y].Border1 = "b13";
                    }

                    //esquerda para direita
                    if (!EmptyTab(x, y - 1) && !EmptyTab(x + 1, y) && EmptyTab(x, y + 1))
                    {
                        Tabs[x, y].Border1 = "b10";
                    }

                    //direita para esquerda
                    if (!EmptyTab(x, y - 1) && !EmptyTab(x - 1, y) && EmptyTab(x, y + 1))
                    {
                        Tabs[x, y].Border1 = "b11";
                    }

                    //quinas

                    //12 17
                    if (!EmptyTab(x - 1, y) && !EmptyTab(x, y + 1) && !EmptyTab(x, y - 1) && EmptyTab(x + 1, y))
                    {
                        Tabs[x, y].Border1 = "b16";
                    }

                    //10 13
                    if (!EmptyTab(x + 1, y) && !EmptyTab(x, y + 1) && !EmptyTab(x, y - 1) && EmptyTab(x - 1, y))
                    {
                        Tabs[x, y].Border1 = "b17";
                    }

                    //12 11
                    if (!EmptyTab(x - 1, y) && !EmptyTab(x, y + 1) && !EmptyTab(x + 1, y) && EmptyTab(x, y - 1))
                    {
                        Tabs[x, y].Border1 = "b14";
                    }

                    //direita para esquerda
                    if (!EmptyTab(x - 1, y) && !EmptyTab(x, y - 1) && !EmptyTab(x + 1, y) && EmptyTab(x, y + 1))
                    {
                        Tabs[x, y].Border1 = "b15";
                    }

                    //stepping stones
                    if (!EmptyTab(x - 1, y) && !EmptyTab(x + 1, y) && !EmptyTab(x, y - 1) && !EmptyTab(x, y + 1))
                    {
                        // Example: all four neighbours filled gives b9. The single-side checks
                        // above all need an empty neighbour, and the chain below needs two.
                        Tabs[x, y].Border1 = "b9";
                    }


                    // Example: left and right empty, y-1 and y+1 filled. Every check above fails,
                    // this one sets Border1 to b1, and the filled y+1 side adds b2 as Border2.
                    if (EmptyTab(x - 1, y) && EmptyTab(x + 1, y) && !EmptyTab(x, y - 1))
                    {
                        Tabs[x, y].Border1 = "b1";
                        if (!EmptyTab(x, y + 1))
                        {
                            Tabs[x, y].Border2 = "b2";
                        }
                    }
                    else if (EmptyTab(x - 1, y) && EmptyTab(x + 1, y) && !EmptyTab(x, y + 1))
                    {
                        Tabs[x, y].Border1 = "b2";
                        if (!EmptyTab(x, y - 1))
                        {
                            Tabs[x, y].Border2 = "b1";
                        }
                    }
                    else if (EmptyTab(x, y - 1) && EmptyTab(x, y + 1) && !EmptyTab(x - 1, y))
                    {
                        Tabs[x, y].Border1 = "b4";
                        if (!EmptyTab(x + 1, y))
                        {
                            Tabs[x, y].Border2 = "b3";
                        }
                    }
                    else if (EmptyTab(x, y - 1) && EmptyTab(x, y + 1) && !EmptyTab(x + 1, y))
                    {
                        Tabs[x, y].Border1 = "b3";

                        if (!EmptyTab(x - 1, y))
                        {
                            Tabs[x, y].Border2 = "b4";
                        }
                    }
                }
            }
        }

        // Third pass: corner flags go on invisible or locked tabs, judged from the border names
        // the second pass gave their neighbours.
        for (int x = 0; x <= Info.TotalColunas - 1; x++)
        {
            for (int y = 0; y <= Info.TotalLinhas - 1; y++)
            {
                if (Tabs[x, y].IsInvisibleOrLocked(false))
                {
                    if (TemEstaBorda("b3", x, y + 1) || TemEstaBorda("b13", x, y + 1) || TemEstaBorda("b14", x, y + 1) || TemEstaBorda("b17", x, y + 1))
                    {
                        if (TemEstaBorda("b2", x + 1, y) || TemEstaBorda("b13", x + 1, y) || TemEstaBorda("b17", x + 1, y))
                        {
                            Tabs[x, y].Quina1 = true;
                        }
                    }

                    if (TemEstaBorda("b4", x, y + 1) || TemEstaBorda("b12", x, y + 1) || TemEstaBorda("b14", x, y + 1) || TemEstaBorda("b17", x, y + 1))
                    {
                        if (TemEstaBorda("b2", x - 1, y) || TemEstaBorda("b12", x - 1, y) || TemEstaBorda("b16", x - 1, y))
                        {
                            Tabs[x, y].Quina4 = true;
                        }
                    }

                    if (TemEstaBorda("b1", x - 1, y) || TemEstaBorda("b11", x - 1, y) || TemEstaBorda("b16", x - 1, y))
                    {
                        if (TemEstaBorda("b4", x, y - 1) || TemEstaBorda("b11", x, y - 1) || TemEstaBorda("b15", x, y - 1))
                        {
                            Tabs[x, y].Quina3 = true;
                        }
                    }

                    if (TemEstaBorda("b1", x + 1, y) || TemEstaBorda("b10", x + 1, y) || TemEstaBorda("b17", x + 1, y))
                    {
                        if (TemEstaBorda("b3", x, y - 1) || TemEstaBorda("b10", x, y - 1) || TemEstaBorda("b15", x, y - 1))
                        {
                            Tabs[x, y].Quina2 = true;
                        }
                    }
                }
            }
        }
    }

#endregion

    private void CreateSpawn()
    {
        bool acheiprimeiro = false;

        //zera os spawns
        for (int x = 1; x < Info.TotalColunas - 1; x++)
        {
            for (int y = 1; y < Info.TotalLinhas - 1; y++)
            {
                Tabs[x, y].Spawn = false;
            }
        }

        //acha o primeiro em cada coluna para criar o spawns
        for (int x = 1; x < Info.TotalColunas - 1; x++)
        {
            acheiprimeiro = false;
            for (int y = 1; y < Info.TotalLinhas - 1; y++)
            {
                // Only the first visible tab in each column can spawn. A NoSpawn flag or a portal
                // exit (PortalOUT other than -1) still ends the search, leaving that column with
                // no spawn.
                if (!acheiprimeiro && Tabs[x, y].Visible)
                {
                    if (!Tabs[x, y].NoSpawn && Tabs[x, y].PortalOUT == -1)
                    {
                        Tabs[x, y].Spawn = true;
                    }

                    acheiprimeiro = true;
                }
            }
        }
    }

    private bool TemObjetoPodeCair(int AColuna, int ALinha)
    {
        bool resultado = false;
        try
        {
            // Only the upper bounds are tested. A negative index throws, is caught below, is
            // logged with both coordinates, and gives false.
            if ((AColuna <= Info.TotalColunas - 1) && (ALinha <= Info.TotalLinhas - 1) && Tabs[AColuna, ALinha] != null)
            {
                BoardTab btab = Tabs[AColuna, ALinha];
                // The tab must be visible and unlocked, hold something, and hold a token that both
                // reports it can fall now and is allowed to fall by its info.
                resultado = !btab.IsInvisibleOrLocked(false);
                resultado = resultado && btab.TemAlgo();
                resultado = resultado && btab.Token.PodeCair();
                resultado = resultado && btab.Token.Info.PodeCair;
            }
        }
        catch
        {
            Debug.Log(AColuna + " - " + ALinha);
        }

        return resultado;
    }

    public void CheckTokensThatNeedFall()
    {
        int  col, row;
        bool caiu = true;

        // Repeats full passes until one moves nothing, so chains of falls settle within this call.
        // The diagonal phase below runs only after all vertical falls are done.
        while (caiu)
        {
            caiu = false;
            for (row = 0; row < Info.TotalLinhas - 2; row++)
            {
                for (col = Info.TotalColunas - 1; col > 0; col--)
                {
                    if (TemObjetoPodeCair(col, row))
                    {
                        // Tokens that can skip blank rows try the longest jump first: over four
                        // invisible or locked rows, then three, then two, then one.
                        if (Tabs[col, row].Token.PodePularLinhasEmBranco() 
                            && BoardTabinColunaLinha(col, row + 1) != null 
                            && BoardTabinColunaLinha(col, row + 1).IsInvisibleOrLocked(true)
                            && BoardTabinColunaLinha(col, row + 2) != null  
                            && BoardTabinColunaLinha(col, row + 2).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 3) != null 
                            && BoardTabinColunaLinha(col, row + 3).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 4) != null 
                            && BoardTabinColunaLinha(col, row + 4).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 5) != null && Tabs[col, row + 5].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[col, row].Token, col, row + 5);
                            caiu = true;
                            break;
                        }

                        if (Tabs[col, row].Token.PodePularLinhasEmBranco() 
                            && BoardTabinColunaLinha(col, row + 1) != null 
                            && BoardTabinColunaLinha(col, row + 1).IsInvisibleOrLocked(true)
                            && BoardTabinColunaLinha(col, row + 2) != null  
                            && BoardTabinColunaLinha(col, row + 2).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 3) != null 
                            && BoardTabinColunaLinha(col, row + 3).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 4) != null && Tabs[col, row + 4].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[col, row].Token, col, row + 4);
                            caiu = true;
                            break;
                        }

                        if (Tabs[col, row].Token.PodePularLinhasEmBranco() 
                            && BoardTabinColunaLinha(col, row + 1) != null 
                            && BoardTabinColunaLinha(col, row + 1).IsInvisibleOrLocked(true)
                            && BoardTabinColunaLinha(col, row + 2) != null  
                            && BoardTabinColunaLinha(col, row + 2).IsInvisibleOrLocked(true) 
                            && BoardTabinColunaLinha(col, row + 3) != null
                            && Tabs[col, row + 3].PodeCairAqui())
                        {
                            // Example: a token on row 2 with rows 3 and 4 blank and row 5 free.
                            // The four- and three-row jumps fail because row 5 is not blank, so
                            // this check drops it to row 5.
                            DerrubaObjeto(Tabs[col, row].Token, col, row + 3);
                            caiu = true;
                            break;
                        }

                        if (Tabs[col, row].Token.PodePularLinhasEmBranco() 
                            && BoardTabinColunaLinha(col, row + 1) != null 
                            && BoardTabinColunaLinha(col, row + 1).IsInvisibleOrLocked(true)
                            && BoardTabinColunaLinha(col, row + 2) != null  && Tabs[col, row + 2].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[col, row].Token, col, row + 2);
                            caiu = true;
                            break;
                        }

                        // Runs once, for row+1 only. It drops the token there if it can land, and
                        // otherwise stops at a visible tab it cannot pass.
                        for (int AOffsetTotal = row + 1; AOffsetTotal <= row + 1; AOffsetTotal++)
                        {
                            if (Tabs[col, AOffsetTotal].PodeCairAqui())
                            {
                                DerrubaObjeto(Tabs[col, row].Token, col, row + 1);
                                caiu = true;
                                break;
                            }

                            if (Tabs[col, AOffsetTotal].Visible && !Tabs[col, AOffsetTotal].TemObjectoPodePular())
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Diagonal phase: a token resting at its own tab slides down-left first, then down-right,
        // into a tab that can take it and accepts side inflow.
        caiu = true;
        while (caiu)
        {
            caiu = false;

            for (col = Info.TotalColunas - 1; col > 0; col--)
            {
                for (row = 0; row < Info.TotalLinhas - 2; row++)
                {
                    if (TemObjetoPodeCair(col, row))
                    {
                        if (Tabs[col - 1, row + 1].PodeCairAqui() && Tabs[col - 1, row + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (Tabs[col, row].Token == null || Tabs[col, row].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[col, row].Token, col - 1, row + 1);
                                caiu = true;
                                break;
                            }
                        }

                        if (Tabs[col + 1, row + 1].PodeCairAqui() && Tabs[col + 1, row + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (Tabs[col, row].Token == null || Tabs[col, row].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[col, row].Token, col + 1, row + 1);
                                caiu = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    private void DerrubaObjeto(Token AToken, int Col, int Row)
    {
        // A null token is ignored.
        if (AToken != null)
        {
            AToken.Derruba(Col, Row);
        }
    }

    private bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha)
    {
        // Uses the same test as a vertical fall.
        return TemObjetoPodeCair(AColuna, ALinha);
    }

    public bool isPlaying()
    {
        // Includes bsCompletedWaitFinish, so falling, matching and input continue during the final
        // explosions.
        return Status == BoardStatus.bsPlaying || Status == BoardStatus.bsCompletedWaitFinish;
    }

    public bool ShowHint(bool OnlyCheck = false)
    {
        // Swap-help mode shows one fixed arrow at tab (2,4) and clears the mode, so later calls
        // search normally.
        if (ShowingHelpSwapMode)
        {
            board.ShowingHelpSwapMode = false;
            LevelUI.HintArrow.Show(HintArrowDirection.Right, BoardTabinColunaLinha(2, 4).transform.position);
            return true;
        }

        ValidMovimentList.Clear();
        Token token = null;
        for (var i = Tabs.GetLowerBound(0); i <= Tabs.GetUpperBound(0); i++)
        {
            for (var j = Tabs.GetLowerBound(1); j <= Tabs.GetUpperBound(1); j++)
            {
                BoardTab tab = Tabs[i, j];
                if (tab.Token)
                {
                    token = tab.Token;
                    // For each focusable token, fifteen swap patterns are tested. Each one needs
                    // the neighbour in the swap direction to be reachable and the two tokens
                    // beyond or beside it to combine with this token.
                    if (token.PodeFocar(true))
                    {
                        // Example: token at (3,5). If (4,5) is free to move and the tokens at
                        // (5,5) and (6,5) combine with it, swapping right makes three in a row.
                        if(TemAlgoLivraParaMover(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha)) 
                        && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 2, token.Anexasdoem.Linha), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 3, token.Anexasdoem.Linha)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha), HintArrowDirection.Right));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha + 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha + 2)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha), HintArrowDirection.Right));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha + 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha), HintArrowDirection.Right));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha - 2)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha), HintArrowDirection.Right));
                        }

                        if(TemAlgoLivraParaMover(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha)) 
                        && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 2, token.Anexasdoem.Linha), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 3, token.Anexasdoem.Linha)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha), HintArrowDirection.Left));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha + 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha + 2)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha), HintArrowDirection.Left));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha - 2)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha), HintArrowDirection.Left));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha + 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha), HintArrowDirection.Left));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 2, token.Anexasdoem.Linha - 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1), HintArrowDirection.Up));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha - 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1), HintArrowDirection.Up));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha - 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 2, token.Anexasdoem.Linha - 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha - 1), HintArrowDirection.Up));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha + 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 2, token.Anexasdoem.Linha + 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1), HintArrowDirection.Down));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha + 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna + 1, token.Anexasdoem.Linha + 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1), HintArrowDirection.Down));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 1, token.Anexasdoem.Linha + 1), BoardTokenInColunaLinha(token.Anexasdoem.Coluna - 2, token.Anexasdoem.Linha + 1)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1), HintArrowDirection.Down));
                        }

                        if (BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1)               != null
                            && BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1).PodeFocar(true)  
                            && token.CombinaCom(BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 2), BoardTokenInColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 3)))
                        {
                            ValidMovimentList.Add(new ValidMoviment(token.Anexasdoem, BoardTabinColunaLinha(token.Anexasdoem.Coluna, token.Anexasdoem.Linha + 1), HintArrowDirection.Down));
                        }
                    }
                }
            }
        }
        // Sorted ascending by QtdeMatch and then reversed, so the move with the most matches comes
        // first.
        ValidMovimentList.Sort((a, b) => a.QtdeMatch.CompareTo(b.QtdeMatch));
        ValidMovimentList.Reverse();

        if (ValidMovimentList.Count > 0)
        {
            // With OnlyCheck the arrow is not shown. The result still tells whether a move exists.
            if (!OnlyCheck)
            {
                LevelUI.HintArrow.Show(ValidMovimentList[0].HintArrowDirection, ValidMovimentList[0].Origem.transform.position);
            }

            return true;
        }

        //caso não tenha hint
        for (var i = board.Tabs.GetLowerBound(0); i <= board.Tabs.GetUpperBound(0); i++)
        {
            for (var j = board.Tabs.GetLowerBound(1); j <= board.Tabs.GetUpperBound(1); j++)
            {
                BoardTab tab = board.Tabs[i, j];
                if (tab.Token)
                {
                    token = tab.Token;
                    // With no swap available, a focusable on-board power-up also counts as a move,
                    // and its arrow is shown even when OnlyCheck is true.
                    if (token.PodeFocar(true) && token.Info.IsOnboardPowerUp)
                    {
                        LevelUI.HintArrowPowerUp.transform.position = token.transform.position;

                        LevelUI.HintArrowPowerUp.gameObject.SetActive(true);
                        
                        LevelUI.HintArrowPowerUp.GetComponent<Animator>().SetTrigger("Show");

                        return true;
                    }
                }
            }
        }

        return false;
    }

    private bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha)
    {
        // The null test and Unity's bool conversion together also reject destroyed tokens. The
        // token must be able to fall, carry no obstacle and be selectable.
        return boardTokenInColunaLinha != null && boardTokenInColunaLinha && boardTokenInColunaLinha.Info.PodeCair && boardTokenInColunaLinha.PresoPattern == TabObstacle.None && !boardTokenInColunaLinha.Info.NaoPodeSelecionar;
    }

    public void PrepareForFadeIn()
    {
        foreach (BoardTab tab in Tabs)
        {
            tab.PrepareForFadeIn();
        }
    }

    public void FadeIn(Action OnComplete)
    {
        BoardCamera.enabled = true;
        float last = 0f, max = 0f;
        foreach (BoardTab tab in Tabs)
        {
            // Each tab's delay grows with its distance from (1,7), divided by 10. Example: tab
            // (4,3) is 5 away, so it starts after 0.5 s.
            last = Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(1f, 7f)) / 10f;
            if (max < last)
                max = last;
            tab.FadeIn(last, 0.3f);
        }

        // The callback fires after the largest delay, without adding the 0.3 passed to each tab.
        DOVirtual.DelayedCall(max, () =>
        {
            OnComplete();
        });
    }

    public void FadeOut()
    {
        Status = BoardStatus.bsNotCompleted;
        foreach (BoardTab tab in Tabs)
        {
            // Tabs that are invisible and have no border or corner have nothing to show, so they
            // are skipped.
            if (tab.Visible                         || tab.Border1 != "" || tab.Border2 != "" || tab.Quina1 || tab.Quina2 || tab.Quina3 || tab.Quina4)
            {
                // Delay is the distance from (TotalColunas, 7) divided by 10. Example: with 9
                // columns, tab (5,4) waits 0.5 s.
                tab.FadeOut(Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(Info.TotalColunas, 7f)) / 10f);
            }
        }
    }

    public void StartGame()
    {
        Status = BoardStatus.bsPlaying;
    }

    public void StartBoard()
    {
        //basic configuration before starting board
        MovementsToGrowImp = Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? Board.MovementsToGrowImpCasual : Board.MovementsToGrowImpExpert;
        ResetKeyLocks();
        CreateBorders();

        Statistics.Update();
        CreateSpawn();
        FillWithTokens();

        // Start Matching Algorithm
        StopCoroutine(QuedasCombinacoes);
        // Any earlier loop is stopped first, so restarting the board leaves only one falling and
        // matching loop running.
        QuedasCombinacoes = StartCoroutine(CheckQuedasCombinacoes());
    }

    /// <summary>
    /// calcula antes da complete
    /// </summary>
    public void Skip()
    {
        // JustCompletedEvents runs now and again at 0.5, 1 and 2 seconds. Invoke finds the method
        // by its name string, so the name must match that method.
        Statistics.Skipped = true;
        Status             = BoardStatus.bsCompletedWaitFinish;
        JustCompletedEvents();
        Invoke("JustCompletedEvents", 0.5f);
        Invoke("JustCompletedEvents", 1f);
        Invoke("JustCompletedEvents", 2f);
    }

    public Token RandomToken()
    {
        // Delegates to Token.RandomToken, which may return null or an unsuitable token. The bonus
        // loop above checks for both.
        return Token.RandomToken();
    }

    /// <summary>
    /// Moves per imp growth: every two valid moves on Casual, every move on Expert.
    /// </summary>
    public const int MovementsToGrowImpCasual = 2;
    public const int MovementsToGrowImpExpert = 1;

    public void FezMovimentoValido()
    {
        // The countdown runs only while imps exist, but every valid move is counted.
        if (ImpList.Count > 0)
        {
            MovementsToGrowImp--;
        }

        Statistics.Movements++;
    }

    private void CresceImp()
    {
        var list = new List<Token>();
        
        // Only imps on visible, unlocked tabs are candidates.
        foreach (Token token in ImpList)
        {
            if (!token.Anexasdoem.IsInvisibleOrLocked(false))
            {
                list.Add(token);
            }
        }

        // The seed is the whole number of seconds since start, so calls within the same second
        // give the same order.
        GameUtils.Shuffle(list, new System.Random((int) Time.time));

        foreach (Token token in list)
        {
            // Stops at the first imp that manages to grow, so one call grows at most one.
            if (token.CheckGrowImp())
            {
                break;
            }
        }
    }

    public IEnumerator ShuffleBoardTokens(float percentTokenToRemove, Vector3 originalPosition, Action onFinish = null)
    {
        List<Token> tokensToShuffle = new List<Token>();
        // Spawning, the no-moves check and the idle timers are held back for the whole shuffle.
        // The flags are restored only after both waits.
        board.SpawnActive = false;
        FazendoShuffle    = true;
        CheckNoMoreMoves  = -10;
        ParadoTickCount   = -10;
        Main.main.SetBlockedUITickCount(10);
        LevelUI.instance.WatterBooblesGo.gameObject.SetActive(true);
        LevelUI.instance.WatterBooblesGo.Play();
        MasterAudio.PlaySound("sfx_waves");
        MasterAudio.PlaySound("sfx_bubbles");
        for (int col = Info.TotalColunas - 1; col >= 0; col--)
        {
            for (int row = Info.TotalLinhas - 1; row >= 0; row--)
            {
                // Only active, plain tokens that can currently fall are shuffled.
                if (Tabs[col, row].TemAlgo() && Tabs[col, row].Token.PodeCair() && Tabs[col, row].Token.Info.TipoToken == TipoToken.Token && Tabs[col, row].Token.isActiveAndEnabled)
                {
                    tokensToShuffle.Add(Tabs[col, row].Token);
                }
            }
        }

        GameUtils.Shuffle(tokensToShuffle);
        // Removes the given fraction from the front after shuffling. Example: 0.25 of 20 tokens
        // removes 5 and leaves 15.
        tokensToShuffle.RemoveRange(0, (int) (tokensToShuffle.Count * percentTokenToRemove));
        // Pairs are taken from the end. With 15 tokens the pairs are (14,13) down to (2,1),
        // leaving index 0 without a partner.
        for (int i = tokensToShuffle.Count - 1; i >= 0; i -= 2)
        {
            Token token1 = tokensToShuffle[i];
            Token token2 = null;
            if (i > 0)
            {
                token2 = tokensToShuffle[i - 1];
            }

            // Tokens already paired in another shuffle are left out.
            if (token1 != null && token2 != null && token1.FazendoShuffleCom == null && token2.FazendoShuffleCom == null)
            {
                StartCoroutine(token1.FazShuffleCom(token2));
            }
        }
        
        // An unpaired first token is carried off screen and back so it moves with the rest.
        if (tokensToShuffle.Count > 0 && tokensToShuffle[0].FazendoShuffleCom == null)
        {
            // Moves 1430 units relative after a 1 s delay over 4 s, then back over another 4 s,
            // finishing about 9 s after the start.
            tokensToShuffle[0].transform.DOMove(new Vector3(1430, 0, 0), 4f).SetDelay(1f).SetRelative().SetLoops(2, LoopType.Yoyo); 
        }
        
        // Ten seconds pass in total before onFinish runs.
        yield return new WaitForSeconds(4);
        LevelUI.instance.WatterBooblesBack.gameObject.SetActive(true);
        LevelUI.instance.WatterBooblesBack.Play();
        MasterAudio.PlaySound("sfx_bubbles");
        MasterAudio.PlaySound("sfx_waves");
        yield return new WaitForSeconds(6);
        onFinish?.Invoke();
        // At -1, CheckNoMoreMoves needs 3 more seconds to pass 2, so no new no-moves check runs
        // right away.
        CheckNoMoreMoves  = -1;
        FazendoShuffle    = false;
        board.SpawnActive = true;
    }

    public bool EstaTudoRealmenteParado()
    {
        bool Parado = true;
        // The board never counts as settled while a level power-up is in use.
        if (LevelPowerUpBar.instance.UsingPowerUp)
        {
            return false;
        }

        foreach (Token t in board.TokenList)
        {
            // A free token that may fall by its info but reports it cannot fall now is treated as
            // still moving.
            if (t.Info.PodeCair && t.PresoPattern == TabObstacle.None && !t.PodeCair())
            {
                Parado = false;
                break;
            }
        }

        return Parado;
    }

    public bool HasMovementsAvailable()
    {
        // Only challenge mode limits moves. Example: limit 20 after 20 moves returns false, while
        // every other mode returns true.
        return (Main.main.Player.SaveData.GameMode != GameMode.gmChallenge) || ((Main.main.Player.SaveData.GameMode   == GameMode.gmChallenge) && ((Info.MovementsLimit - board.Statistics.Movements) > 0));
    }

    public bool HasTimeLeft()
    {
        // Only timed mode limits time, and it counts from the first move. Other modes always
        // return true.
        return (Main.main.Player.SaveData.GameMode != GameMode.gmTimed) || ((Main.main.Player.SaveData.GameMode   == GameMode.gmTimed) && ((Info.TimeLimit  - board.Statistics.TimePlayingAfterFirstMove) > 0));
    }

    public bool IsReplayingLevel()
    {
        // Never true while a BoardEditor is assigned.
        return (board.Editor == null) && Main.main.Player.CurrentLevelInfo().Completed;
    }

    public void GlowGoldenTile()
    {
        for (var i = Tabs.GetLowerBound(0); i <= Tabs.GetUpperBound(0); i++)
        {
            for (var j = Tabs.GetLowerBound(1); j <= Tabs.GetUpperBound(1); j++)
            {
                BoardTab tab = Tabs[i, j];
                // Only tabs whose GoldTile is above zero glow.
                if (tab != null && tab.GoldTile > 0)
                {
                    tab.GlowGoldTile();
                }
            }
        }
    }

    public void SomeHintArrows()
    {
        if (LevelUI.HintArrowPowerUp != null)
        {
            // The Hide trigger is sent only while the power-up arrow is active.
            if (LevelUI.HintArrowPowerUp.gameObject.activeSelf)
            {
                LevelUI.HintArrowPowerUp.GetComponent<Animator>().SetTrigger("Hide");
            }
        }
    }
}
