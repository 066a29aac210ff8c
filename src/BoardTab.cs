/*
 * Each BoardTab is one cell of a tile board: it holds one Token, draws a background sprite and up
 * to four border overlays, and keeps cell state such as gold, grass, lock group and portal
 * numbers. Init places the cell and resets it, and the save-based Init then spawns the saved
 * piece, trap and obstacle. Each frame Update handles editor keys, pairs entry and exit portals by
 * number and teleports pieces through them, while FixedUpdate refreshes visibility, counts down
 * timers and spawns pieces on empty spawn cells. Queries such as PodeCairAqui,
 * PodeReceberEscorrendoLaterais and IsInvisibleOrLocked let the board decide where pieces fall,
 * and CheckTabObstacle, KillSpecialTokenIfPossible and UnlockLock apply hits and unlocks.
 */
using System;
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using NaughtyAttributes;
using PathologicalGames;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Init or OnSpawned must set Board before Update or FixedUpdate run, since both read it on every
/// step.
/// </summary>
public class BoardTab : MonoBehaviour
{
    [Header("Editor")]
    public ParticleSystem GoldEffectPS;

    public _2dxFX_Shiny_Reflect GoldEffect;

    public SpriteRenderer SpriteTokenGold;

    public SpriteRenderer SpriteTokenGoldCover;

    public SpriteRenderer TabSprite;

    public SpriteRenderer border1Sprite;

    public SpriteRenderer border2Sprite;

    public SpriteRenderer border3Sprite;

    public SpriteRenderer border4Sprite;

    public SpriteRenderer spriteFocused;

    public TextMeshPro labelEmptyEditor;

    public TextMeshPro labelNoSpawnEditor;

    public TextMeshPro EditorLabel;

    public SpriteRenderer PortalINSprite, PortalOUTSprite;
    public TextMeshPro PortalOUTLabel;

    public TextMeshPro PortalInLabel;

    /// <summary>
    /// FallBlockedTickCount is a countdown in seconds: FixedUpdate lowers it by the fixed step
    /// while it is positive, and both CanFallIntoNow and spawning wait until it reaches 0 or below.
    /// </summary>
    [Header("Config")]
    public float FallBlockedTickCount;
    /// <summary>
    /// Per-tab delay before a level item may spawn here. FixedUpdate rerolls it to a random 0–0.3 s
    /// whenever it has gone negative on a spawn tab, then counts it down each step.
    /// </summary>
    public float SpawnLevelitemTickCount = 0f;

    [Header("Runtime")]
    public Transform CachedTransform;


    /// <summary>
    /// Id of the last explosion that hit this tab, so that CheckTabObstacle damages an obstacle
    /// once per explosion.
    /// </summary>
    public int LastExplosionID;

    /// <summary>
    /// Written only by the null fallback in SetTabSprite and cleared by OnSpawned.
    /// </summary>
    public Sprite CurrentTileSprite;

    /// <summary>
    /// Counts only numbers above 0; -1 means no portal.
    /// </summary>
    public bool IsPortal => PortalIN > 0 || PortalOUT > 0;

    /// <summary>
    /// Portal numbers, -1 for none. An entry tab with PortalIN n pairs with the exit tab whose
    /// PortalOUT is n, and the editor keys shift existing numbers up or down.
    /// </summary>
    public  int PortalIN = -1, PortalOUT = -1;

    /// <summary>
    /// Exit linked to this entry. Update and UpdatePortalsIfNeeded fill it by searching the grid
    /// while it is null, and OnSpawned clears it.
    /// </summary>
    public BoardTab PortalDestino;

    /// <summary>
    /// Entry linked to this exit, set by the same searches from either side.
    /// </summary>
    public BoardTab PortalOrigem;

    /// <summary>
    /// Neighbours are looked up on the board by offset. Linha grows downward, so Up is Linha - 1
    /// and Down is Linha + 1.
    /// </summary>
    public BoardTab Up => Board.BoardTabinColunaLinha(Coluna,Linha - 1);
    public BoardTab UpLeft => Board.BoardTabinColunaLinha(Coluna-1,Linha - 1);
    public BoardTab UpRight => Board.BoardTabinColunaLinha(Coluna+1,Linha - 1);
    public BoardTab Left => Board.BoardTabinColunaLinha(Coluna-1,Linha);
    public BoardTab Right => Board.BoardTabinColunaLinha(Coluna+1,Linha);
    public BoardTab Down => Board.BoardTabinColunaLinha(Coluna,Linha+1);
    public BoardTab DownLeft => Board.BoardTabinColunaLinha(Coluna-1,Linha+1);
    public BoardTab DownRight => Board.BoardTabinColunaLinha(Coluna+1,Linha+1);

    /// <summary>
    /// Set by Init or, when a pooled tab is reused, by OnSpawned from the static Board.board.
    /// </summary>
    public Board Board;
    [SerializeField]
    private Token _token;

    /// <summary>
    /// Border1 holds an atlas sprite name that replaces the cell background, and Border2 names the
    /// sprite for the first overlay renderer. An empty string means none.
    /// </summary>
    private string _border1, _border2;

    /// <summary>
    /// Corner flags. Setting one to true pushes its corner sprite into the next free overlay
    /// through AddBorder.
    /// </summary>
    private bool _quina1;
    private bool _quina2;
    private bool _quina3;
    private bool _quina4;

    /// <summary>
    /// Backing field for Visible. The setter forces it false on the outer ring of the grid.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// NoSpawn is loaded from the save and, in this class, only drives the editor label refreshed
    /// in FixedUpdate.
    /// </summary>
    public bool NoSpawn;

    public bool Wood;

    public Token Token
    {
        get
        {
            return _token;
        }
        set
        {
            _token = value;
        }
    }

    /// <summary>
    /// Marks a spawn cell. FixedUpdate spawns new pieces here when it is empty, and the column
    /// scans stop at it.
    /// </summary>
    public bool Spawn {get;set;}

    /// <summary>
    /// A true value is kept only when CanBeEdited is also true, so outer-ring tabs stay hidden even
    /// after SpawnToken or a save load sets Visible = true.
    /// </summary>
    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = CanBeEdited() && value;
            // In the editor the background always renders: the tile when the cell is visible, the
            // grid sprite when it is not. In play, only visible tabs render.
            if (Board.EditorMode)
            {
                this.SetTabSprite(_visible ? getTileSprite() : Main.main.LevelSpriteAtlas.GetSprite("tab_grid"));
                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                TabSprite.GetComponent<Renderer>().enabled = _visible;
            }
        }
    }

    /// <summary>
    /// All visible tiles share this one background sprite from the level atlas.
    /// </summary>
    private Sprite getTileSprite()
    {
        return Main.main.LevelSpriteAtlas.GetSprite("tile1");
    }

    public bool Quina1
    {
        get
        {
            return _quina1;
        }
        set
        {
            // Clearing the flag only updates the field. An overlay added by an earlier true stays
            // active until OnSpawned hides all four.
            _quina1 = value;
            if (_quina1)
            {
                AddBorder("b5");
            }
        }
    }

    public bool Quina2
    {
        get
        {
            return _quina2;
        }
        set
        {
            _quina2 = value;
            if (_quina2)
            {
                AddBorder("b6");
            }
        }
    }

    public bool Quina3
    {
        get
        {
            return _quina3;
        }
        set
        {
            _quina3 = value;
            if (_quina3)
            {
                AddBorder("b7");
            }
        }
    }
    public bool Quina4
    {
        get
        {
            return _quina4;
        }
        set
        {
            _quina4 = value;
            if (_quina4)
            {
                AddBorder("b8");
            }
        }
    }

    public string Border1
    {
        get
        {
            return _border1;
        }
        set
        {
            _border1 = value;
            // A non-empty name replaces the background and turns its renderer on, even on a hidden
            // tab. Clearing the name restores the grid sprite for a hidden tab in the editor, and
            // the plain tile otherwise.
            if (_border1 != "")
            {
                this.SetTabSprite(Main.main.LevelSpriteAtlas.GetSprite(_border1));
                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                if (Board.EditorMode && !Visible)
                {
                    this.SetTabSprite(Main.main.LevelSpriteAtlas.GetSprite("tab_grid"));
                }
                else
                {
                    this.SetTabSprite(getTileSprite());
                }
            }
        }
    }

    /// <summary>
    /// A null sprite, for example an atlas miss, falls back to the tile or grid sprite by
    /// visibility and records it in CurrentTileSprite. CreateBorders later reads that field to
    /// pick the final sprite.
    /// </summary>
    public void SetTabSprite(Sprite sprite)
    {
        // Only this fallback branch writes CurrentTileSprite. Passing a real sprite leaves the
        // last recorded fallback in place.
        if (!sprite)
        {
            CurrentTileSprite = _visible ? getTileSprite() : Main.main.LevelSpriteAtlas.GetSprite("tab_grid");
            TabSprite.sprite = CurrentTileSprite;
        }
        else
        {
            this.TabSprite.sprite = sprite;
        }
    }

    public string Border2
    {
        get
        {
            return _border2;
        }
        set
        {
            _border2 = value;
            // Border2 drives border1Sprite, the same overlay AddBorder fills first, so setting it
            // after the corner flags overwrites whatever corner sprite held that slot. An empty
            // value hides that overlay.
            if (_border2 != "")
            {
                border1Sprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_border2);
                border1Sprite.gameObject.SetActive(true);
            }
            else
            {
                border1Sprite.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Static shortcut to the focused tab of the static Board.board, used by the key handlers in
    /// Update.
    /// </summary>
    public static BoardTab TabFocused => Board.board.TabFocused;

    /// <summary>
    /// Places the named sprite in the first inactive overlay, checked in order from border1Sprite
    /// to border4Sprite. For example, Quina1 and then Quina3 put b5 in the first overlay and b7 in
    /// the second. A fifth name finds no free slot and is dropped, and an empty name adds nothing.
    /// </summary>
    public void AddBorder(string _border)
    {
        if (!border1Sprite.gameObject.activeSelf)
        {
            if (_border != "")
            {
                border1Sprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_border);
                border1Sprite.gameObject.SetActive(true);
            }

            return;
        }

        if (!border2Sprite.gameObject.activeSelf && _border != "")
        {
            border2Sprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_border);
            border2Sprite.gameObject.SetActive(true);
            return;
        }
        if (!border3Sprite.gameObject.activeSelf && _border != "")
        {
            border3Sprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_border);
            border3Sprite.gameObject.SetActive(true);
            return;
        }
        if (!border4Sprite.gameObject.activeSelf && _border != "")
        {
            border4Sprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_border);
            border4Sprite.gameObject.SetActive(true);
            return;
        }

    }
    private void Awake()
    {
        // Cached here for code that reads or moves this tab's transform.
        CachedTransform = transform;
    }

    private void Start()
    {
    }

    public void OnDisable()
    {
    }

    /// <summary>
    /// Per frame, in order: portal linking, the focus marker, editor key commands, portal teleport
    /// and any deferred spawn.
    /// </summary>
    private void Update()
    {
        // This pass links only portal numbers above 0 and sets only this tab's side. The loops
        // further down also cover 0 and set the reverse link.
        UpdatePortalsIfNeeded();

        spriteFocused.gameObject.SetActive( Board.TabFocused == this);
        // Keys 1–4 put the focused tab in lock group 1–4, and Q clears it. GetKey fires on every
        // frame the key is held, which only repeats the same assignment.
        if (Board.TabFocused == this && Board.EditorMode)
        {
            if (Input.GetKey(KeyCode.Alpha1))
            {
                Locked = 1;
            }

            if (Input.GetKey(KeyCode.Alpha2))
            {
                Locked = 2;
            }

            if (Input.GetKey(KeyCode.Alpha3))
            {
                Locked = 3;
            }

            if (Input.GetKey(KeyCode.Alpha4))
            {
                Locked = 4;
            }

            if (Input.GetKey(KeyCode.Q))
            {
                Locked = 0;
            }
        }

        // F toggles TokenFixo on the focused tab's piece, once per key press, in both editor and
        // play mode.
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (TabFocused == this)
            {
                if (Token)
                {
                    Token.TokenFixo = !Token.TokenFixo;
                }
            }
        }
        // Any value of 0 or more shows the sprite, so portal number 0 counts here.
        PortalOUTSprite.gameObject.SetActive(PortalOUT >= 0);
        PortalINSprite.gameObject.SetActive(PortalIN >= 0);
        // The editor labels show the raw numbers, including -1 for none.
        if (Board.EditorMode && !Board.Editor.FadingOut)
        {
            this.PortalOUTLabel.text = $"{PortalOUT}";
            this.PortalInLabel.text = $"{PortalIN}";
            this.PortalOUTLabel.gameObject.SetActive(true);
            this.PortalInLabel.gameObject.SetActive(true);
            // Only numbers already at 0 or above change, so a tab without a portal stays at -1.
            // For example, PortalIN 3 becomes 4 after one press.
            if (Input.GetKeyDown(KeyCode.Plus) | Input.GetKeyDown(KeyCode.KeypadPlus) | Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (TabFocused == this)
                {
                    if (PortalIN > -1)
                    {
                        PortalIN++;
                    }

                    if (PortalOUT > -1)
                    {
                        PortalOUT++;
                    }
                }
            }

            // Same as above, downward. A number at 0 drops to -1, which removes that portal.
            if (Input.GetKeyDown(KeyCode.Minus) | Input.GetKeyDown(KeyCode.KeypadMinus) | Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (TabFocused == this)
                {
                    if (PortalIN > -1)
                    {
                        PortalIN--;
                    }

                    if (PortalOUT > -1)
                    {
                        PortalOUT--;
                    }
                }
            }
        }
        

        // Pairs this entry with the first tab in Board.Tabs whose PortalOUT equals PortalIN and
        // stores the link on both tabs. Once a link is set it is not searched again, and if
        // numbers repeat only the first match is linked.
        if (PortalIN >= 0)
        {
            if (PortalDestino == null)
            {
                foreach (BoardTab boardTab in Board.Tabs)
                {
                    if (boardTab.PortalOUT == PortalIN)
                    {
                        PortalDestino = boardTab;
                        PortalDestino.PortalOrigem = this;
                        break;
                    }
                }
            }
        }
         
        // Mirror search for an exit: it finds the first entry whose PortalIN equals PortalOUT.
        if (PortalOUT >= 0)
        {
            if (PortalOrigem == null)
            {
                foreach (BoardTab boardTab in Board.Tabs)
                {
                    if (boardTab.PortalIN == PortalOUT)
                    {
                        PortalOrigem = boardTab;
                        PortalOrigem.PortalDestino = this;
                        break;
                    }
                }
            }
        }
        
        // Moves the entry's piece to the exit only when the piece can fall and the exit is empty.
        // While the exit is occupied, pieces stay at the entry.
        if (PortalIN >= 0 && PortalDestino != null)
        {
            if (Token)
            {
                if (Token.PodeCair())
                {
                    if (!PortalDestino.Token)
                    {
                        Token.TeleportTo(PortalDestino);
                    }
                }
            }
        }

        // Deferred spawn: setting SpawnTokenOnNextFrame makes the next Update spawn that type with
        // a fade and then reset the field to NoToken. CanFallIntoNow reports false while a type is
        // pending.
        switch (SpawnTokenOnNextFrame)
        {
            case TipoToken.NoToken:
                break;
                default:
                    this.SpawnToken(true, SpawnTokenOnNextFrame)?.AnimateEffectIfPowerUp();
                    this.SpawnTokenOnNextFrame = TipoToken.NoToken;
                    break;
        }
    }

    /// <summary>
    /// Lighter link pass that runs first in Update. It handles only numbers above 0 and sets only
    /// this tab's side, leaving the partner's back link to the partner's own pass or to the loops
    /// in Update.
    /// </summary>
    private void UpdatePortalsIfNeeded()
    {
        if (PortalIN > 0 && PortalDestino is null)
        {
          var b =  Board.board.Tabs.OfType<BoardTab>().ToArray()
              .FirstOrDefault(bt => bt.PortalOUT == PortalIN);
          if (b != null)
          {
              PortalDestino = b;
          }
        }
        if (PortalOUT > 0 && PortalOrigem is null)
        {
            var b =  Board.board.Tabs.OfType<BoardTab>().ToArray()
                .FirstOrDefault(bt => bt.PortalIN == PortalOUT);
            if (b != null)
            {
              PortalOrigem = b;
            }
        }
    }

    public TipoToken SpawnTokenOnNextFrame;

    /// <summary>
    /// Fixed-step work: visibility of the background, gold, grass and piece; timers; spawning on
    /// empty spawn tabs; overlay colours; editor labels.
    /// </summary>
    private void FixedUpdate()
    {
        CheckFocoPoder();
        // The background stays active when the tab has a Border1 or Border2 name, even if the tab
        // is hidden or in a locked group.
        TabSprite.gameObject.SetActive(!IsInvisibleOrLocked() ||Border1 != "" || Border2 != "" );

        // Gold, grass and the piece itself are hidden while the tab is invisible or in a locked
        // group, and they reappear when the group unlocks.
        SpriteTokenGold.gameObject.SetActive(GoldTile > 0 && !IsInvisibleOrLocked());
        SpriteTokenGoldCover.gameObject.SetActive(Grass && !IsInvisibleOrLocked());

        if (Token)
        {
            Token.gameObject.SetActive(!IsInvisibleOrLocked());
        }

        if (FallBlockedTickCount > 0)
        {
            FallBlockedTickCount -= Time.fixedDeltaTime;
        }

        if (Spawn)
        {
            // Time.deltaTime inside FixedUpdate equals the fixed step. The random reroll gives
            // each spawn tab its own offset, so the tabs do not all reach zero on the same step.
            if (SpawnLevelitemTickCount < 0)
            {
                SpawnLevelitemTickCount = Random.Range(0f, 0.3f);
            }
            SpawnLevelitemTickCount -= Time.deltaTime;
        }
        // An empty spawn tab that is not fall-blocked gets a new piece this step unless a level
        // item was placed. Level items are tried first only while the level is below MaxLevelItems
        // and more than 2 s have passed since the last one. Otherwise a plain piece spawns and the
        // board is asked to recheck falls.
        if (Board.SpawnActive)
        {
            if (Spawn)
            {
                if (Token is null)
                {
                    if (FallBlockedTickCount <= 0)
                    {
                        if (Board.Info.MaxLevelItems > Board.AnimalsItemsList.Count && Board.LastLevelItemTickCount > 2f)
                        {
                            if (SpawnLevelitemTickCount <= 0)
                            {
                                // Both the per-tab delay and the board's minimum-spawn count must
                                // have run out. SpawnToken lowers that count by one per spawn
                                // while the game is playing.
                                if (Board.SpawnLevelItemMinSpawn <= 0)
                                {
                                    // When the attempt reports success, the board's level-item
                                    // timer restarts and nothing else spawns this step.
                                    if (SpawnAnimalItemOrBucketOfWater())
                                    {
                                        Board.LastLevelItemTickCount = 0;
                                        return;
                                    }
                                }
                            }
                            SpawnToken(true, TipoToken.Token);
                        }
                        else
                        {
                            SpawnToken(true, TipoToken.Token);
                            Board.CheckTokensThatNeedFall();
                        }
                    }
                }
            }
        }

        // Runs every step with force on, so the overlays follow TabSprite's colour during fades.
        UpdateColors();

        // Skipped while the editor is fading out, so the labels that FadeOut hid stay hidden.
        if (Board.EditorMode && !Board.Editor.FadingOut)
        {
            labelNoSpawnEditor.gameObject.SetActive(NoSpawn);
            labelEmptyEditor.gameObject.SetActive(Emptyatstart);
            EditorLabel.gameObject.SetActive(Locked > 0);
            EditorLabel.text = Locked.ToString();
        }

    }

    /// <summary>
    /// True when the tab should act as absent: it is not Visible, or it is Visible but in lock
    /// group n while Board.KeynLocked is still set. A lock piece on the tab overrides this: with
    /// checkforjump false the result is false at once, and with checkforjump true a visible lock
    /// tab gives true. Example: Visible, Locked 2, Key2Locked set and a plain piece gives true;
    /// after UnlockLock clears Key2Locked it gives false.
    /// </summary>
    public bool IsInvisibleOrLocked(bool checkforjump = false)
    {
        if (Token != null)
        {
            if (Token.IsLock && !checkforjump)
            {
                return false;
            }
        }
        if (Visible)
        {
            if (!checkforjump || !Token || !Token.IsLock)
            {
                if (Locked == 1 && Board.Key1Locked)
                {
                    return true;
                }

                if (Locked == 2 && Board.Key2Locked)
                {
                    return true;
                }

                if (Locked == 3 && Board.Key3Locked)
                {
                    return true;
                }

                // Locked 0, or any value outside 1–4, gives false here.
                return Locked == 4 && Board.Key4Locked;
            }
        }
        return true;
    }


    /// <summary>
    /// The last TabSprite colour that UpdateColors pushed to the overlays.
    /// </summary>
    public Color OldColor;

    /// <summary>
    /// Emptyatstart is loaded from the save and, in this class, only drives an editor label.
    /// </summary>
    public bool Emptyatstart;

    /// <summary>
    /// Gold count on the tile. A saved 2 loads as 1, and KillGoldTile sets it back to 0.
    /// </summary>
    public int GoldTile;

    /// <summary>
    /// Grid position: Coluna is the column and Linha the row, with row 0 drawn highest (see Init).
    /// </summary>
    public int Coluna;

    public int Linha;


    /// <summary>
    /// Lock group from 0 to 4, where 0 means none. Group n is hidden while Board.KeynLocked is set.
    /// </summary>
    public int Locked;

    /// <summary>
    /// Grass cover. KillSpecialTokenIfPossible removes it before any gold beneath it.
    /// </summary>
    public bool Grass;


    /// <summary>
    /// Copies TabSprite's colour, alpha included, to every overlay, with half alpha for the focus
    /// marker. No call in this class passes force, so it stays true and the copy always runs.
    /// </summary>
    private void UpdateColors(bool force = true)
    {
        if (TabSprite.color != OldColor ||
            force
        )
        {
            SpriteTokenGold.color = TabSprite.color;
            SpriteTokenGoldCover.color = TabSprite.color;
            border1Sprite.color = TabSprite.color;
            border2Sprite.color = TabSprite.color;
            border3Sprite.color = TabSprite.color;
            border4Sprite.color = TabSprite.color;
            spriteFocused.color = TabSprite.color.ChangeAlpha(0.5f);
            PortalOUTSprite.color = TabSprite.color;
            PortalINSprite.color = TabSprite.color;
            OldColor = TabSprite.color;
        }

    }


    private bool SpawnAnimalItemOrBucketOfWater()
    {
        var random = new System.Random((int)Time.time);

        GameUtils.Shuffle(Board.GoalsLevelItems.Items,random);
        return false;

    }


    /// <summary>
    /// Outside the editor, hides the focus marker while the board has no focused piece.
    /// </summary>
    private void CheckFocoPoder()
    {
        if (!Board.EditorMode)
        {
            if (!Board.TokenEmFoco)
            {
                if (spriteFocused.gameObject.activeSelf)
                {
                    spriteFocused.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Replaces any piece on the tab with a new one of the given type. While playing, each spawn
    /// lowers the board's level-item minimum-spawn count by one, and FixedUpdate waits for that
    /// count to reach 0 before trying level items. The return value is whatever Token holds after
    /// Token.Spawn(this, ...) runs, and the save loader uses it directly.
    /// </summary>
    public Token SpawnToken(bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
    {
        // The old piece is removed first, so calling this on an occupied tab discards that piece.
        Token?.Extermina(false);
        if (Board.isPlaying())
        {
            Board.SpawnLevelItemMinSpawn--;
        }
        // Spawning makes the tab visible, except on the outer ring, where the Visible setter keeps
        // it false.
        Visible = true;
        Board.LastSpawnTickCount = 0;
        Token.Spawn(this, FadeIn, _tipo, LevelItemSprite);
        return Token;
    }

    /// <summary>
    /// Resets a tab to an empty, hidden cell at the given grid position. The save-based overload
    /// builds on this one.
    /// </summary>
    public void Init(Board _board, int _coluna, int _linha)
    {
        Board = _board;
        Coluna = _coluna;
        Linha = _linha;
        // Order matters: the Border1 and Visible setters read Board.EditorMode, so Board must be
        // assigned first.
        Border1 = "";
        Border2 = "";
        this.border2Sprite.gameObject.SetActive(false);
        Emptyatstart = false;
        GoldTile = 0;
        Visible = false;
        NoSpawn = false;


        // Rows are flipped so that a higher Linha sits lower. With TabWidth and TabHeight both 1,
        // column 2 row 3 lands at (2, 10, 1), and row 13 lands at y 0.
        this.transform.localPosition = new Vector3((Board.Info.TabWidth * Coluna), (Board.Info.TabHeight *  (13 - Linha)), 1);

        // Names the object, for example Tab2_3 for column 2, row 3.
        name = "Tab" + Coluna + "_" + Linha;
        if (!Board.EditorMode)
        {
            // In play the background starts fully transparent and FadeIn reveals it. In the editor
            // the labels start shown.
            TabSprite.color = new Color(1, 1, 1, 0);

        }
        else
        {
            labelEmptyEditor.gameObject.SetActive(true);
            labelNoSpawnEditor.gameObject.SetActive(true);
            this.EditorLabel.gameObject.SetActive(true);
            this.PortalInLabel.gameObject.SetActive(true);
            this.PortalOUTLabel.gameObject.SetActive(true);

        }

        // Configure runs here with Visible false, so gold and grass stay hidden until the save
        // overload calls it again.
        Configure();
    }

    /// <summary>
    /// Loads a saved cell in this order: base Init, then the flags, then the saved piece by type,
    /// then the special cases for plain pieces, the TotemIce–Sandbag range and trapped pieces, and
    /// finally the background.
    /// </summary>
    public void Init(Board _board, BoardTabSave _save)
    {
        Init(_board, _save.Coluna, _save.Linha);
        Emptyatstart = _save.EmptyAtStart;
        GoldTile = _save.TokenSpecial;
        // A saved 2 loads as 1, the only value Configure shows gold for.
        if (GoldTile == 2)
        {
            GoldTile = 1;
        }
        // Visible is set before Configure so that gold and grass can appear on this load.
        Visible = true;
        NoSpawn = _save.NoSpawn;
        Configure();

        switch (_save.TipoToken)
        {


            case TipoToken.LevelItem:
                SpawnToken(false, TipoToken.LevelItem, Main.main.LevelSpriteAtlas.GetSprite(_save.Token));
                break;

            case TipoToken.Rock:
                SpawnToken(false, TipoToken.Rock);
                break;
            case TipoToken.Earth:
                var earth = SpawnToken(false, TipoToken.Earth);

                // An empty saved name keeps the sprite that SpawnToken chose.
                if (_save.Token != "")
                {
                    earth.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Token);
                }

                // Earth saved with one of these three nugget sprites is retyped as EarthGoldNugget
                // after spawning, so it loads as a nugget even though it was spawned as earth.
                if (_save.Token == "earth_gold_nugget" || _save.Token == "earth_gold_nugget_1" ||
                    _save.Token == "earth_gold_nugget_2")
                {
                    earth.Info.TipoToken = TipoToken.EarthGoldNugget;
                }
                break;
            case TipoToken.EarthGoldNugget:
                var earthgold = SpawnToken(false, TipoToken.EarthGoldNugget);
                if (_save.Token != "")
                {
                    earthgold.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Token);
                }

                // If the atlas returns no sprite, for an empty or unknown name,
                // earth_gold_nugget_2 is used instead.
                if (earthgold.tokenSprite.sprite == null)
                {
                    earthgold.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_gold_nugget_2");
                }

                break;
            case TipoToken.EarthTNTBarrel:
                var earthtnt = SpawnToken(false, TipoToken.EarthTNTBarrel);

                if (_save.Token != "")
                {
                    earthtnt.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Token);
                }
                break;
            case TipoToken.EarthDynamite:
                var earthdynamite = SpawnToken(false, TipoToken.EarthDynamite);
                if (_save.Token != "")
                {
                    earthdynamite.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Token);
                }

                break;
            case TipoToken.EarthBomb:
                var earthbomb = SpawnToken(false, TipoToken.EarthBomb);
                if (_save.Token != "")
                {
                    earthbomb.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Token);
                }

                break;
            case TipoToken.StoneLava:
                SpawnToken(false, TipoToken.StoneLava);
                break;
            case TipoToken.Box:
                SpawnToken(false, TipoToken.Box);
                break;
            case TipoToken.Imp:
                SpawnToken(false, TipoToken.Imp);
                break;
            case TipoToken.Metal:
                SpawnToken(false, TipoToken.Metal);
                break;
            case TipoToken.BoardPowerUp_Dynamite:
                SpawnToken(false, TipoToken.BoardPowerUp_Dynamite);
                break;
            case TipoToken.BoardPowerUp_Bomb:
                SpawnToken(false, TipoToken.BoardPowerUp_Bomb);
                break;
            case TipoToken.BoardPowerUp_TNTBarrel:
                SpawnToken(false, TipoToken.BoardPowerUp_TNTBarrel);
                break;
            case TipoToken.Key1:
                SpawnToken(false, TipoToken.Key1);
                break;
            case TipoToken.Key2:
                SpawnToken(false, TipoToken.Key2);
                break;
            case TipoToken.Key3:
                SpawnToken(false, TipoToken.Key3);
                break;
            case TipoToken.Key4:
                SpawnToken(false, TipoToken.Key4);
                break;
            case TipoToken.Lock1:
                SpawnToken(false, TipoToken.Lock1);
                break;
            case TipoToken.Lock2:
                SpawnToken(false, TipoToken.Lock2);
                break;
            case TipoToken.Lock3:
                SpawnToken(false, TipoToken.Lock3);
                break;
            case TipoToken.Lock4:
                SpawnToken(false, TipoToken.Lock4);
                break;
            // Power-up types place no piece on load.
            case TipoToken.PowerUpHammer:
                break;
            case TipoToken.PowerUpLightning:
                break;
            case TipoToken.PowerUpStake:
                break;
            case TipoToken.PowerUpTorch:
                break;
            case TipoToken.PowerUpWand:
                break;
            case TipoToken.PowerUpWhirlwind:
                break;


        }

        // A plain piece with no trap: Token.TrocaTipo first gets the saved name, then the saved
        // name again when TokenFixo is set or an empty name when it is not. Only fixed pieces keep
        // the saved value.
        if (_save.TipoToken == TipoToken.Token && _save.PresoPattern == TabObstacle.None)
        {
            SpawnToken(false, TipoToken.Token);
            Token.TrocaTipo(_save.Token);
            if (_save.TokenFixo)
            {
                Token.TrocaTipo(_save.Token);
            }
            else
            {
                Token.TrocaTipo("");
            }

            Token.TokenFixo = _save.TokenFixo;
        }

        // Relies on the declared order of TipoToken: every type from TotemIce through Sandbag,
        // inclusive, is spawned as saved.
        if ((int) _save.TipoToken >= (int) TipoToken.TotemIce && (int) _save.TipoToken <= (int) TipoToken.Sandbag)
        {
            SpawnToken(false, _save.TipoToken);
        }

        // A trapped cell: a plain piece is spawned if nothing was placed above, then its fixed
        // state, trap pattern and optional obstacle sprite are applied. A trap can therefore also
        // sit on a piece spawned by the switch.
        if (_save.PresoPattern != TabObstacle.None)
        {
            if (Token is null)
            {
                SpawnToken(false, TipoToken.Token);
            }
            if (_save.TokenFixo)
            {
                Token.TrocaTipo(_save.Token);
            }
            else
            {
                Token.TrocaTipo("");
            }

            Token.TokenFixo = _save.TokenFixo;
        Token.PresoPattern  = _save.PresoPattern;
        if (_save.Obstacle != "")
        {
            Token.Obstacle.sprite = Main.main.LevelSpriteAtlas.GetSprite(_save.Obstacle);
        }
        }
        // Visible is true at this point except on the outer ring, where the grid sprite is used
        // instead.
        SetTabSprite(Visible ? getTileSprite() : Main.main.LevelSpriteAtlas.GetSprite("tab_grid"));
    }

    /// <summary>
    /// Shows gold only when GoldTile is exactly 1 and grass only when it is set, and both only
    /// while the tab is visible and unlocked. After this, FixedUpdate keeps them current using
    /// GoldTile &gt; 0.
    /// </summary>
    public void Configure()
    {
        SpriteTokenGold.gameObject.SetActive(GoldTile == 1 && !IsInvisibleOrLocked());
        SpriteTokenGoldCover.gameObject.SetActive(Grass && !IsInvisibleOrLocked());
    }

    /// <summary>
    /// Plays the gold shine on a tile that has gold and does nothing on one that does not.
    /// </summary>
    public void GlowGoldTile()
    {
        if (GoldTile <= 0)
        {
            return;
        }
        StartCoroutine(GlowGoldTileCoRoutine());
    }

    /// <summary>
    /// Timeline: the particles start and the shine fades to 0.8 alpha over 0.5 s, holds until the 4
    /// s mark, fades to 0 over 1 s, and is disabled at 5 s.
    /// </summary>
    private IEnumerator GlowGoldTileCoRoutine()
    {
        GoldEffectPS.Play();
        GoldEffect.gameObject.SetActive(true);
        GoldEffect._Alpha = 0;
        DOTween.To(() => GoldEffect._Alpha, x => GoldEffect._Alpha = x, 0.8f, 0.5f);
        yield return new WaitForSeconds(4f);
        DOTween.To(() => GoldEffect._Alpha, x => GoldEffect._Alpha = x, 0f, 1f);
        yield return new WaitForSeconds(1f);
        GoldEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// True when a piece is present that cannot fall.
    /// </summary>
    public bool TemTokenNaoPodeCair()
    {
        return Token != null && !Token.PodeCair();
    }

    /// <summary>
    /// False while a deferred spawn is pending or while a fall block is still counting down.
    /// </summary>
    public bool CanFallIntoNow => SpawnTokenOnNextFrame == TipoToken.NoToken && (FallBlockedTickCount <=0);

    /// <summary>
    /// Whether this tab may be filled diagonally from the side because nothing can come straight
    /// down into it. Outside the portal case, it walks this column from its own row up to row 0,
    /// and the first cell that settles the question decides. Example: an empty, plain tab at row 5,
    /// with row 4 empty and a Box at row 3, gets true; with a falling piece at row 3 instead, it
    /// gets false, since that piece will drop in.
    /// </summary>
    public bool PodeReceberEscorrendoLaterais()
    {
        if (Visible)
        {
            // An exit portal whose source holds a falling piece, or no piece, will be fed through
            // the portal, so no sideways fill is taken. An exit with no entry portal feeds nothing.
            if (PortalOUT > 0 && PortalOrigem && (!PortalOrigem.Token || PortalOrigem.Token.PodeCair()))
            {
                return false;

            }

            // Tabs beyond the last row never take side fill.
            if (Linha > Board.Info.TotalLinhas-1)
            {
                return false;
            }

            for (int _linha = Linha; _linha >= 0; _linha--)
            {
                // CanFallIntoNow reads this tab's own state, which does not change inside the
                // loop, so while it is false the first pass returns false.
                if (CanFallIntoNow)
                {
                    // Cells that block the column (a stuck exit portal, a hidden or locked cell, a
                    // Box, Imp or Rock, a piece that cannot fall, or one held from falling) mean
                    // nothing can come from above, so side fill is allowed.
                    if (Board.Tabs[Coluna, _linha].TemPortalMasEstaTravado())
                    {
                        return true;
                    }

                    if (Board.Tabs[Coluna, _linha].IsInvisibleOrLocked())
                    {
                        return true;
                    }

                    if (Board.Tabs[Coluna, _linha].Token)
                    {
                        if (Board.Tabs[Coluna, _linha].Token.Info.TipoToken == TipoToken.Box ||
                            Board.Tabs[Coluna, _linha].Token.Info.TipoToken == TipoToken.Imp ||
                            Board.Tabs[Coluna, _linha].Token.Info.TipoToken == TipoToken.Rock)
                        {
                            return true;
                        }
                    }

                    if (Board.Tabs[Coluna, _linha].TemAlgo() && !Board.Tabs[Coluna, _linha].Token.Info.PodeCair)
                    {
                        return true;
                    }

                    if (Board.Tabs[Coluna, _linha].TemAlgo() && Board.Tabs[Coluna, _linha].Token.TemAlgumaTravaParaCair())
                    {
                        return true;
                    }


                    // A piece that can fall will arrive from above, so side fill is refused.
                    if (Board.Tabs[Coluna, _linha].TemAlgo() && Board.Tabs[Coluna, _linha].Token.Info.PodeCair)
                    {
                        return false;
                    }

                    // A spawn cell above also supplies pieces, so side fill is refused. An empty,
                    // ordinary cell lets the walk continue upward.
                    if (HasSpawnOrHasTeleportAvailableNow(Board.Tabs[Coluna, _linha]))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }



        // Running past row 0, or a hidden tab, gives false.
        return false;
    }

    /// <summary>
    /// A null tab gives false, and a spawn tab gives true.
    /// </summary>
    public bool HasSpawnOrHasTeleportAvailableNow(BoardTab tab)
    {
        if (tab)
        {
            if (tab.Spawn)
            {
                return true;
            }
            // Logs an error when the given tab is an exit whose entry link is still missing,
            // without changing the result.
            if (tab.PortalOUT > 0 && tab.PortalOrigem == null)
            {
                Debug.LogError("Bug in portal");
            }
            if (PortalIN > 0 && PortalDestino)
            {
                if (PortalDestino.PortalOrigem != this)
                {
                    PortalDestino.PortalOrigem = this;
                }
            }


            if (TemPortalMasEstaTravado())
            {
                return true;
            }


        }

        return false;
    }

    /// <summary>
    /// True for an exit linked to an entry that holds no piece, or a piece that cannot fall, so
    /// nothing will come through it.
    /// </summary>
    private bool TemPortalMasEstaTravado()
    {
        return PortalOUT > 0 && PortalOrigem && (!PortalOrigem.Token || !PortalOrigem.Token.PodeCair());
    }

    /// <summary>
    /// A piece may land here only on a visible, unlocked, empty tab with no Border1 background, no
    /// pending spawn and no fall block.
    /// </summary>
    public bool PodeCairAqui()
    {
        if (Visible && !IsInvisibleOrLocked() &&
            Token is null && Border1 == "" && !TemTokenNaoPodeCair() && CanFallIntoNow)
        {

            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses Unity's object-to-bool conversion, so a destroyed Token counts as empty.
    /// </summary>
    public bool TemAlgo()
    {
        return Token;
    }

    /// <summary>
    /// True only for a plain piece, not for an obstacle, key or any other type.
    /// </summary>
    public bool TemToken()
    {
        return Token && Token.Info.TipoToken == TipoToken.Token;
    }

    /// <summary>
    /// Starts a combination check for a piece that allows combining. An empty tab does nothing.
    /// </summary>
    public void CheckCombinadosCom()
    {
        if (Token)
        {
            if (Token.PodeCombinar())
            {
                Token.CheckCombinandoCom();
            }
        }

    }

    /// <summary>
    /// Tests what this tab's piece and _token would combine into if they were swapped. Each piece
    /// temporarily points TokenForCheckHint at the other, which CheckTokenHint uses in place of its
    /// own id, and both links are cleared before returning. Both this tab and _token must hold a
    /// piece.
    /// </summary>
    public int CheckCombinadosComSeEstiverComOutroToken(Token _token)
    {
        Token.TokenForCheckHint = _token;
        _token.TokenForCheckHint = Token;
        var calc = _token.CheckCombinandoComSeEstiverNessaPosicao(_token.Anexasdoem);
        Token.TokenForCheckHint = null;
        _token.TokenForCheckHint = null;
        return calc;
    }

    /// <summary>
    /// Blocked here means only not Visible; lock groups are not considered.
    /// </summary>
    public bool IsBlocked()
    {
        return !Visible;

    }

    /// <summary>
    /// Maps the tab's world position into the interface camera's space: first to screen pixels with
    /// the board camera, then back to world with the interface camera, reusing the screen point's z
    /// as the depth.
    /// </summary>
    public Vector3 PositionCameraInterface()
    {
        Vector3 position = Board.BoardCamera.WorldToScreenPoint(transform.position);
        position = LevelUI.instance.CameraInterface.GetComponent<Camera>().ScreenToWorldPoint(position);
        return position;
    }

    /// <summary>
    /// True when every cell above in this column is visible and none is a spawn tab. A tab in row 0
    /// has nothing above it and gets true.
    /// </summary>
    public bool PodeCairObjetoVerticalmente()
    {
        for (int _linha = Linha - 1; _linha >= 0; _linha--)
        {
            if (Board.Tabs[Coluna, _linha].Spawn)
            {
                return false;
            }

            if (!Board.Tabs[Coluna, _linha].Visible)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A present piece that cannot fall.
    /// </summary>
    public bool TemObjectoPodePular()
    {
        return TemAlgo() && !Token.Info.PodeCair;
    }

    /// <summary>
    /// Turns the background sprite by -90° about z; four calls bring it back to where it started.
    /// </summary>
    public void RotacionaDireita()
    {
        TabSprite.transform.eulerAngles = new Vector3(0, 0, TabSprite.transform.eulerAngles.z - 90.0f);
    }

    /// <summary>
    /// Reads Token without a null check, so callers must make sure a piece is present, as
    /// HasObstacleActiveOrIsLocked and CheckTabObstacle do.
    /// </summary>
    public bool HasObstacle =>
        Token.Info.TipoToken.IsObstacle() ||
        Token.PresoPattern != TabObstacle.None;
    /// <summary>
    /// Also false while the piece is dying.
    /// </summary>
    public bool HasObstacleActiveOrIsLocked => Token && !Token.Morrendo && HasObstacle;

    /// <summary>
    /// Applies one hit to an obstacle on this tab and returns true when an obstacle took it. Pass
    /// an explosion id above 0 so the same explosion counts once: a second call with id 7 returns
    /// true without further damage. Id 0 skips that check.
    /// </summary>
    public bool CheckTabObstacle(int explosionID = 0)
    {
        if (Token is null || IsInvisibleOrLocked())
        {
            return false;
        }

        if (!HasObstacle)
        {
            return false;
        }

        if (explosionID > 0)
        {
            if (LastExplosionID == explosionID)
            {
                return true;
            }
        }

        // Any non-zero id is recorded, but only ids above 0 are matched above.
        if (explosionID != 0)
        {
            LastExplosionID = explosionID;
        }

        // Big rocks take two hits; the check relies on the declared Bigrock_01–Bigrock_08 range of
        // TipoToken. A name containing _1 swaps to the matching _2 sprite and renames the piece.
        // Because bigrock_0N_2 contains no _1, the next hit takes the else branch.
        if (Token && Token.Info.TipoToken >= TipoToken.Bigrock_01 && Token.Info.TipoToken <= TipoToken.Bigrock_08)
        {
            if (Token.tokenname.Contains("_1"))
            {
                switch (Token.Info.TipoToken)
                {
                    case TipoToken.Bigrock_01:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_01_2");
                        break;
                    case TipoToken.Bigrock_02:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_02_2");
                        break;
                    case TipoToken.Bigrock_03:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_03_2");
                        break;
                    case TipoToken.Bigrock_04:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_04_2");
                        break;
                    case TipoToken.Bigrock_05:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_05_2");
                        break;
                    case TipoToken.Bigrock_06:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_06_2");
                        break;
                    case TipoToken.Bigrock_07:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_07_2");
                        break;
                    case TipoToken.Bigrock_08:
                        Token.Rock.sprite = Main.main.LevelSpriteAtlas.GetSprite("bigrock_08_2");
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                Token.tokenname = Token.Rock.sprite.name;
                DOTween.Kill(Token.Rock.transform, true);
                Token.Rock.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true).SetLoops(2, LoopType.Yoyo);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);
                MasterAudio.PlaySound("bigrock");
                
            }
            else
            {
                // Second hit: 200 points, then after the shake the piece is removed, the board
                // rebuilds big-rock borders and Token is cleared. The closure reads Token when the
                // tween completes, not at this point.
                ScoreEffect.Spawn(200, transform.position);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);

                if (Token != null)
                {
                    if (Token.Rock != null)
                    {
                        DOTween.Kill(Token.Rock.transform, true);
                        if (Token != null)
                        {
                            if (Token.Rock != null)
                            {
                                Token.Rock.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true).SetLoops(2, LoopType.Yoyo)
                                    .OnComplete(() =>
                                    {
                                        Token.Extermina(false);
                                        Board.UpdateBigRockBorders();
                                        PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position,
                                            Quaternion.identity);
                                        Token = null;
                                    });
                            }
                        }
                    }
                }
            }

            return true;
        }

        // Metal, earth and box pieces apply their own damage.
        if (Token && Token.Info.TipoToken == TipoToken.Metal)
        {
            Token.KillMetal();
            return true;
        }

        if (Token && Token.Info.IsEarth)
        {
            Token.KillEarth();
            return true;
        }

        if (Token && Token.Info.TipoToken == TipoToken.Box)
        {
            Token.KillBox(transform.position);
            return true;
        }

        // Plain rocks also take two hits: rock_01 turns into rock_02, and any other sprite is
        // destroyed for 200 points.
        if (Token && Token.Info.TipoToken == TipoToken.Rock)
        {
            MasterAudio.PlaySound("sfx_rock_break");
            if (Token.tokenSprite.sprite.name == "rock_01")
            {
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("rock_02");
            }
            else
            {
                ScoreEffect.Spawn(200, transform.position);
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.Extermina(false);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Grass is hit first. Gold under grass is only hit on a later call, once the grass is gone.
    /// </summary>
    public void KillSpecialTokenIfPossible()
    {
        if (Grass)
        {
            KillGrass();
        }
        else
        {
            if (GoldTile > 0)
            {
                KillGoldTile();
            }
        }
    }

    /// <summary>
    /// Clears the grass cover and credits the Grass goal.
    /// </summary>
    private void KillGrass()
    {
        Grass = false;
        MasterAudio.PlaySound("sfx_moss");
        SpriteTokenGoldCover.gameObject.SetActive(false);
        PoolManager.Pools["BoardItems"].Spawn("moss_break", transform.position, Quaternion.identity);
        ObjectiveSpriteEffect.Spawn(this,LevelUI.instance.LevelGoals.GetGoal(BoardGoalType.Grass));
    }

    /// <summary>
    /// Pays 50 coins, or 50 / 10 = 5 when the level is being replayed, plays the effects and
    /// credits the GoldenTile goal. GoldTile ends at 0 whatever its count was, so one call clears
    /// the tile.
    /// </summary>
    public void KillGoldTile()
    {
        GoldTile--;
        CoinBonus.Spawn(50/(Board.IsReplayingLevel() ? 10 : 1),Board.BoardToInterfacePos(transform.position), 0);
        MasterAudio.PlaySound("sfx_gold");
        SpriteTokenGold.gameObject.SetActive(false);
        GoldTile = 0;
        ObjectiveSpriteEffect.Spawn(this,LevelUI.instance.LevelGoals.GetGoal(BoardGoalType.GoldenTile));
    }

    /// <summary>
    /// Zeroes only the alpha, keeping the colour, and pushes it to the overlays so everything
    /// starts transparent before FadeIn.
    /// </summary>
    public void PrepareForFadeIn()
    {
        TabSprite.color = new Color(TabSprite.color.r, TabSprite.color.g, TabSprite.color.b, 0);

        UpdateColors();
    }

    /// <summary>
    /// Starts FadeInCoroutine on this tab. As with any Unity coroutine, it runs only while the
    /// object is active.
    /// </summary>
    public void FadeIn(float _delay, float _time = 0.3f)
    {
        StartCoroutine(FadeInCoroutine( _delay, _time));
          
    }

    /// <summary>
    /// After _delay, keys animate and the background fades to full alpha over _time. The second
    /// wait is a fixed 1 s from the start of the fade, whatever _time is, so with UnlockLock's 3 s
    /// fade the particles and power-up effect start while the tile is still fading.
    /// </summary>
    public IEnumerator FadeInCoroutine(float _delay, float _time = 0.3f)
    {
        yield return new WaitForSeconds(_delay);

        if (Token)
        {
            if (Token.Info.IsKey)
            {
                Token.ShowAndAnimateKey();
            }
        }
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 1f, _time);
        yield return new WaitForSeconds(1f);
        // Plays the item particles only if their object is active. The null-conditional chain
        // treats a missing piece as false.
        if (Token?.AnimalItemParticle.gameObject.activeSelf??false)
        {
        Token?.AnimalItemParticle.Play();
        }
        Token?.AnimateEffectIfPowerUp();
        UpdateColors();
    }

    /// <summary>
    /// Fades the background to transparent over 0.3 s after _delay. Right away, it hides the focus
    /// marker, the editor labels, the key marker, the portal particles and the piece's item
    /// particles.
    /// </summary>
    public void FadeOut( float _delay)
    {
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 0f, 0.3f).SetDelay(_delay);
        spriteFocused.gameObject.SetActive(false);

        if (Token)
        {
            if (Token.EditorLabel)
            {
                Token.EditorLabel.gameObject.SetActive(false);
            }

            if (Token.Key)
            {
                Token.Key.gameObject.SetActive(false);
            }
        }

        if (labelEmptyEditor)
        {
            labelEmptyEditor.gameObject.SetActive(false);
        }

        if (labelNoSpawnEditor)
        {
            labelNoSpawnEditor.gameObject.SetActive(false);
        }
        if (EditorLabel)
        {
            EditorLabel.gameObject.SetActive(false);
        }
        if (PortalInLabel)
        {
            PortalInLabel.gameObject.SetActive(false);
        }
        if (PortalOUTLabel)
        {
            PortalOUTLabel.gameObject.SetActive(false);
        }

        // GetComponentInChildren also checks the portal sprite's own object and by default skips
        // inactive children.
        if (PortalOUTSprite.GetComponentInChildren<ParticleSystem>())
        {
            PortalOUTSprite.GetComponentInChildren<ParticleSystem>().Stop();
        }
        if (PortalINSprite.GetComponentInChildren<ParticleSystem>())
        {
        PortalINSprite.GetComponentInChildren<ParticleSystem>().Stop();
        }

        if (Token)
        {
            Token.AnimalItemParticle.Stop();
            Token.AnimalItemParticle.Clear();
        }
UpdateColors();
    }

    /// <summary>
    /// Excludes the outer ring. With 9 columns and 12 rows, columns 0 and 8 and rows 0 and 11
    /// return false, so the Visible setter keeps those tabs hidden.
    /// </summary>
    public bool CanBeEdited()
    {
        return (Coluna != 0 && Coluna != Board.Info.TotalColunas-1 && Linha != 0 && Linha != Board.Info.TotalLinhas-1);
    }

    /// <summary>
    /// Resets a reused tab: it clears portal, lock, grass and focus state, restores the tile sprite
    /// and hides all four overlays.
    /// </summary>
    public void OnSpawned()
    {
        Board = Board.board;
        CurrentTileSprite = null;
        TabSprite.GetComponent<Renderer>().enabled = true;
        Locked = 0;
        GoldEffect.gameObject.SetActive(false);
        Grass = false;
        PortalDestino = null;
        PortalOrigem = null;
        PortalINSprite.gameObject.SetActive(false);
        PortalOUTSprite.gameObject.SetActive(false);
        PortalIN = -1;
        PortalOUT = -1;
        GetComponent<BoxCollider2D>().enabled = Board.EditorMode;
        spriteFocused.gameObject.SetActive(false);
        PortalINSprite.gameObject.SetActive(false);
        PortalOUTSprite.gameObject.SetActive(false);
        // Goes through SetTabSprite, so if tile1 is missing the sprite falls back to tile or grid
        // by the current _visible.
        this.SetTabSprite(Main.main.LevelSpriteAtlas.GetSprite("tile1"));
        border1Sprite.GetComponent<Renderer>().enabled = true;
        border2Sprite.GetComponent<Renderer>().enabled = true;
        border1Sprite.gameObject.SetActive(false);
        border2Sprite.gameObject.SetActive(false);
        border3Sprite.gameObject.SetActive(false);
        border4Sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes any piece along with the tab.
    /// </summary>
    public void OnDespawned()
    {
        Token?.Extermina(false);
    }

    /// <summary>
    /// Opens a lock group. The lock piece on this tab picks group n (Lock1–Lock4), and
    /// Board.KeynLocked is cleared so IsInvisibleOrLocked lets those tabs show. Borders are
    /// rebuilt, and the group's tabs plus bordered tabs fade in over 3 s. The lock piece itself
    /// fades out over 2 s and is removed after 2 s. Token must be set.
    /// </summary>
    internal void UnlockLock()
    {
        // If the piece is none of Lock1–Lock4, _type stays 0 and every tab with Locked 0 is
        // treated as part of the group.
        int _type = 0;

        if (Token.Info.TipoToken == TipoToken.Lock1)
        {
            Board.Key1Locked = false;
            _type = 1;

        }
        if (Token.Info.TipoToken == TipoToken.Lock2)
        {
            Board.Key2Locked = false;
            _type = 2;
        }
        if (Token.Info.TipoToken == TipoToken.Lock3)
        {
            Board.Key3Locked = false;
            _type = 3;
        }
        if (Token.Info.TipoToken == TipoToken.Lock4)
        {
            Board.Key4Locked = false;
            _type = 4;
        }

        MasterAudio.PlaySound("sfx_reveal");
         Board.CreateBorders();
        for (int _linha = 0; _linha <= Board.Info.TotalLinhas-1; _linha++)
        {
            for (int _coluna = Board.Info.TotalColunas-1; _coluna >= 0; _coluna--)
            {
                if (Board.Tabs[_coluna, _linha].Locked == _type)
                {
                    // Each group tab gets a bubble effect, which the pool takes back after 5 s.
                    PoolManager.Pools["BoardItems"].Despawn(
                        PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode",
                            Board.Tabs[_coluna, _linha].transform.position, Quaternion.identity), 5);
                }

                // Bordered and cornered tabs fade in together with the group's own tabs.
                if (Board.Tabs[_coluna, _linha].Locked == _type || 
                    Board.Tabs[_coluna, _linha].Border1 != "" || 
                    Board.Tabs[_coluna, _linha].Border2 != "" || 

                    Board.Tabs[_coluna, _linha].Quina1 ||
                    Board.Tabs[_coluna, _linha].Quina2 ||
                    Board.Tabs[_coluna, _linha].Quina3 ||
                    Board.Tabs[_coluna, _linha].Quina4 

                    )
                {
                    Board.Tabs[_coluna, _linha].FadeIn( 0, 3);
                    if (Board.Tabs[_coluna, _linha].Token)
                    {
                        TokenMatchScript.Spawn(Board.Tabs[_coluna, _linha].transform.position);
                    }
                    Board.Tabs[_coluna, _linha].Coluna = _coluna;
                    Board.Tabs[_coluna, _linha].Linha = _linha;
                }
                
            }
        }
        // The tween and the delayed kill both take 2 s, so the piece is removed as it reaches zero
        // alpha.
        DOTween.To(() => Token.Alpha, x => Token.Alpha = x , 0f, 2f);
        StartCoroutine(KillTokenIn(2));

    }

    /// <summary>
    /// After _time seconds, detaches and removes the current piece, if any. When SpawnAnother is
    /// set, it then spawns a fresh plain piece with a fade.
    /// </summary>
    public IEnumerator KillTokenIn(float _time, bool SpawnAnother = false)
    {
        yield return new WaitForSeconds(_time);
        Token?.Desanexa();
        Token?.Extermina(false);
        if (SpawnAnother)
        {
            SpawnToken(true, TipoToken.Token);
        }
    }

    /// <summary>
    /// Hands off to the piece, passing this tab; a piece must be present.
    /// </summary>
    public void ScaleUpDownAndKillToken(float delay)
    {
        Token.ScaleUpAndDownAndThenDie(delay, this);
    }

    /// <summary>
    /// True when both pieces resolve to the same TokenID, each using its TokenForCheckHint
    /// partner's id when one is set. This lets CheckCombinadosComSeEstiverComOutroToken test a swap
    /// without moving pieces. An empty tab, or one whose piece cannot combine, gives false.
    /// </summary>
    public bool CheckTokenHint(Token _token)
    {
        if (TemAlgo())
        {
            if (Token.PodeCombinar())
            {
                var firstOrDefault = Token.TokenForCheckHint ? 
                    Token.TokenForCheckHint.TokenID : Token.TokenID;
                var _default = _token.TokenForCheckHint ? 
                    _token.TokenForCheckHint.TokenID : _token.TokenID;

                return firstOrDefault == _default;
            }
        }
        return false;
    }
}
