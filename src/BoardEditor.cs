    /*
     * Runs the in-game level editor. On start it clears the board, switches it to editor mode and
     * reopens the last edited level, or builds a blank 15 by 12 grid when that load fails. Each
     * frame, Update reads the keyboard and mouse and applies the selected EditorOperation once per
     * tab as the cursor crosses tabs with a button held: the left button places and the right
     * button removes. FixedUpdate recounts the board's contents into Board.board.Info and
     * refreshes the labels from those totals. Saving, loading, stepping between levels and
     * starting play all go through BoardSaveLoad, and the player's CurrentLevel is kept in step
     * with the board's Level, where -1 marks a board that was never saved.
     */
    using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System;
using DG.Tweening;
using System.Linq;

public class BoardEditor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other code can reach the editor as BoardEditor.instance; Play also uses it
    /// to deactivate the editor's parent object when leaving for the level.
    /// </summary>
    public static BoardEditor instance;

    /// <summary>
    /// Becomes true at the end of Start, once a level has been loaded or a blank board has been
    /// built.
    /// </summary>
    public static bool Running;
    public Board Board;

    public Animator EditorLevelShowHide;

    /// <summary>
    /// Suppresses board edits for a single frame: Update checks it before editing anything and
    /// resets it to false at its very end, so it has to be set again for every frame it should
    /// hold.
    /// </summary>
    public bool IgnoreClick;
    /// <summary>
    /// Tab that already received the current mouse stroke. Update only edits when the focused tab
    /// differs from it, so holding a button applies the operation once per tab, and it goes back to
    /// null as soon as no button is down.
    /// </summary>
    public BoardTab LastTabEdited;
    public BoardTab LastTabFocused;

    public Dialog formLoad;
    public Dialog formSave;
    public frameLog frameLog;


    [Header("Editor")]
    public GameObject CameraLevel;
    public EditorBoardGoals EditorLevelObjectives;

    public BoardEditorLevelTokens LevelTokens;

    public LevelItemsImport LevelItems = new LevelItemsImport();

    public TextMeshProUGUI labelMovimentsLimitValue;
    public TextMeshProUGUI labelTimeLimitValue;

    public Toggle Key1;
    public Toggle Key2;
    public Toggle Key3;
    public Toggle Key4;


    public TextMeshProUGUI labelLevelCasualExpert;
    public TextMeshProUGUI labelLevelSaved;
    public TextMeshProUGUI labelLevelName;
    public TextMeshProUGUI labelBackground;
    public TextMeshProUGUI labelMaxLevelItems;
    public TextMeshProUGUI labelAvailableTokens;
    public TextMeshProUGUI labelSize;
    public TextMeshProUGUI labelLevelGold;
    public TextMeshProUGUI labelLevelGrass;
    public TextMeshProUGUI labelLevelEarth;
    public TextMeshProUGUI labelLevelEarthGoldNugget;
    public TextMeshProUGUI labelLevelBomb;
    public TextMeshProUGUI labelLevelTNT_Barrel;
    public TextMeshProUGUI labelLevelDynamite;
    public TextMeshProUGUI labelLevelMetal;
    public TextMeshProUGUI labelLevelIce;
    public TextMeshProUGUI labelLevelChain;
    public TextMeshProUGUI labelLevelRock;
    public TextMeshProUGUI labelLevelBigRock;
    public TextMeshProUGUI labelLevelStoneLava;
    public TextMeshProUGUI labelLevelImp;
    public TextMeshProUGUI labelLevelBox;
    public TextMeshProUGUI labelLevelItems;

    public GameObject btNew;
    public GameObject btNext;
    public GameObject btPrior;
    public GameObject btSave;

    public GameObject AvailableTokens;

    [Header("Runtime")]

    public Sprite ActiveLevelItem;
    /// <summary>
    /// Operation that both mouse switches in Update branch on; the left-button switch places it and
    /// the right-button switch removes it.
    /// </summary>
    public EditorOperation ActiveOperation;


    /// <summary>
    /// True while the time limit is being typed from the keyboard; it makes the time label blink
    /// and routes digit keys into EditingTimeText.
    /// </summary>
    public bool EditingTime = false;
    public string EditingTimeText = "";

    /// <summary>
    /// True only during the two seconds between Play starting the fade and the delayed call that
    /// leaves the editor.
    /// </summary>
    public bool FadingOut = false;

    public void Awake()
    {

        instance = this;

        // Cria Pasta de Levels no SAVE
        if (!System.IO.Directory.Exists(Path.Combine(Main.main.SaveFolder, "levels/")))
        {
            // Runs in Awake, before Start calls BoardSaveLoad.Load, so the levels folder under
            // SaveFolder exists before any level file is read or written.
            System.IO.Directory.CreateDirectory(Path.Combine(Main.main.SaveFolder, "levels/"));
        }
    }




    /// <summary>
    /// Clears the board and puts it into editor mode, sizes the tabs and hides the token panel. It
    /// then builds the available-token list from the toggles and loads the level stored under
    /// EditorLevel, falling back to a blank board when that load fails.
    /// </summary>
    public void Start()
    {

        // Clears whatever board is present before EditorMode is set and a level is loaded into it.
        BoardSaveLoad.ClearCurrentBoard();
        Board.board.EditorMode = true;
        Board.board.transform.localPosition = new UnityEngine.Vector3(-450f, -490, 0);
        labelLevelSaved.gameObject.SetActive(false);


        // Tab size 100 applies to loaded levels; EditorNew replaces it with 65 when a fresh board
        // is built.
        Board.Info.TabWidth = 100;
        Board.Info.TabHeight = 100;

        // Starts the token panel rotated -90 on Y, the hidden pose that ShowHideAvailableTokens
        // toggles away from.
        AvailableTokens.transform.eulerAngles = new Vector3(0, -90, 0);

        // Fills Info.AvailableTokens from the toggles' current scene state before any level is
        // loaded.
        SetAvailableTokens();




        // Reopens the level saved last, because SaveOk writes its number under EditorLevel; when
        // the key is absent the default is 1.
        Main.main.Player.SaveData.CurrentLevel = PlayerPrefs.GetInt("EditorLevel", 1);
        // A stored -1, the unsaved-board marker, is mapped to level 1 so the load below asks for a
        // real level.
        if (Main.main.Player.SaveData.CurrentLevel == -1)
        {
            Main.main.Player.SaveData.CurrentLevel = 1;
        }

        // Loads at the player's saved difficulty; when the load returns false, a blank unsaved
        // board is built instead.
        if (!BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Main.main.Player.SaveData.Difficulty, false, true))
        {
            EditorNew();
        }
        Running = true;

    }


    /// <summary>
    /// Recounts the board's contents on every physics step. All totals are zeroed first so counts
    /// never carry over from one step to the next; then each visible tab adds to the matching
    /// counters, and the labels are rewritten from the fresh totals.
    /// </summary>
    private void FixedUpdate()
    {

        // Only Casual and Expert set this label; any other difficulty leaves the previous text and
        // colour in place.
        if (Board.board.Info.Difficulty == Difficulty.Casual)
        {
            labelLevelCasualExpert.text = "CASUAL";
            labelLevelCasualExpert.color = Color.white;
        }
        else if (Board.board.Info.Difficulty == Difficulty.Expert)
        {
            labelLevelCasualExpert.text = "EXPERT";
            labelLevelCasualExpert.color = Color.red;
        }

        labelBackground.text = Board.board.Info.Background.ToString();
        labelMaxLevelItems.text = Board.board.Info.MaxLevelItems.ToString();


        labelMovimentsLimitValue.text = Board.board.Info.MovementsLimit.ToString();
        labelTimeLimitValue.text = Board.board.Info.TimeLimit.ToString();


        // Each value starts at -1, meaning no visible tab has been found yet; the first visible
        // tab sets all four, and later tabs only widen the range.
        int Stat_ColInicial = -1;
        int Stat_LinhaInicial = -1;
        int Stat_ColFinal = -1;
        int Stat_LinhaFinal = -1;

        Board.board.Info.TotalGold = 0;
        Board.board.Info.TotalMoss = 0;

        Board.board.Info.TotalEarth = 0;
        Board.board.Info.TotalEarthGoldNugget = 0;

        Board.board.Info.TotalEarthBomb = 0;
        Board.board.Info.TotalEarthTNTBarrel = 0;
        Board.board.Info.TotalEarthDynamite = 0;


        Board.board.Info.TotalMetal = 0;
        Board.board.Info.TotalChain = 0;
        Board.board.Info.TotalBox = 0;
        Board.board.Info.TotalImp = 0;

        Board.board.Info.TotalIce = 0;
        Board.board.Info.TotalRock = 0;
        Board.board.Info.TotalBigRock = 0;
        Board.board.Info.TotalStoneLava = 0;

        Board.board.Info.TotalLevelItems = 0;

        int TotalTabs = 0;
        // Column m runs from 0 to TotalColunas-2 and row n from 0 to TotalLinhas-2. On a 15 by 12
        // board that is 14 by 11 = 154 tabs, the same range EditorNew makes visible.
        for (int m = 0; m < Board.board.Info.TotalColunas - 1; m++)
        {
            for (int n = 0; n < Board.board.Info.TotalLinhas - 1; n++)
            {
                // Hidden tabs are skipped entirely, so they add nothing to the totals or to
                // TotalTabs.
                if (Board.board.Tabs[m, n].Visible)
                {
                    if (Board.board.Tabs[m, n].GoldTile > 0)
                        Board.board.Info.TotalGold++;

                    if (Board.board.Tabs[m, n].Grass)
                        Board.board.Info.TotalMoss++;


                    // Chain and Ice are read from the token's PresoPattern rather than its
                    // TipoToken, so a plain token with an obstacle pattern still counts here.
                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.PresoPattern == TabObstacle.Chain)
                        Board.board.Info.TotalChain++;


                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Earth)
                        Board.board.Info.TotalEarth++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.EarthGoldNugget)
                        Board.board.Info.TotalEarthGoldNugget++;


                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.EarthTNTBarrel)
                        Board.board.Info.TotalEarthTNTBarrel++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.EarthDynamite)
                        Board.board.Info.TotalEarthDynamite++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.EarthBomb)
                        Board.board.Info.TotalEarthBomb++;



                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.PresoPattern == TabObstacle.Ice)
                        Board.board.Info.TotalIce++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Metal)
                        Board.board.Info.TotalMetal++;



                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Box)
                        Board.board.Info.TotalBox++;
                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Imp)
                        Board.board.Info.TotalImp++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Rock)
                        Board.board.Info.TotalRock++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.Bigrock_01)
                        Board.board.Info.TotalBigRock++;

                    if (Board.board.Tabs[m, n].Token != null && Board.board.Tabs[m, n].Token.Info.TipoToken == TipoToken.StoneLava)
                        Board.board.Info.TotalStoneLava++;


                    // Counts visible tabs only; the total feeds the Size label.
                    TotalTabs++;

                    if (Stat_ColInicial == -1 || m < Stat_ColInicial)
                        Stat_ColInicial = m;

                    if (Stat_LinhaInicial == -1 || n < Stat_LinhaInicial)
                        Stat_LinhaInicial = n;

                    if (Stat_ColFinal == -1 || m > Stat_ColFinal)
                        Stat_ColFinal = m;

                    if (Stat_LinhaFinal == -1 || n > Stat_LinhaFinal)
                        Stat_LinhaFinal = n;
                }
            }
        }


        // Each entry adds QtdeInLevel plus item.Qtde; for example, entries of (2 + 1) and (0 + 3)
        // give a total of 6.
        foreach (EditorLevelItem LItem in EditorLevelItems.instance.LevelItems)
        {
            Board.board.Info.TotalLevelItems += LItem.QtdeInLevel + LItem.item.Qtde;
        }

        labelLevelItems.text = "Level Items (" + Board.board.Info.TotalLevelItems + ")";


        labelSize.text = TotalTabs + " Tiles";

        labelLevelGold.text = string.Format("{0}", Board.board.Info.TotalGold);
        labelLevelGrass.text = string.Format("{0}", Board.board.Info.TotalMoss);
        labelLevelEarth.text = string.Format("{0}", Board.board.Info.TotalEarth);
        labelLevelEarthGoldNugget.text = string.Format("{0}", Board.board.Info.TotalEarthGoldNugget);
        labelLevelBomb.text = string.Format("{0}", Board.board.Info.TotalEarthBomb);
        labelLevelTNT_Barrel.text = string.Format("{0}", Board.board.Info.TotalEarthTNTBarrel);
        labelLevelDynamite.text = string.Format("{0}", Board.board.Info.TotalEarthDynamite);
        labelLevelChain.text = string.Format("{0}", Board.board.Info.TotalChain);
        labelLevelMetal.text = string.Format("{0}", Board.board.Info.TotalMetal);
        labelLevelIce.text = string.Format("{0}", Board.board.Info.TotalIce);

        labelLevelBox.text = string.Format("{0}", Board.board.Info.TotalBox);
        labelLevelRock.text = string.Format("{0}", Board.board.Info.TotalRock);
        labelLevelStoneLava.text = string.Format("{0}", Board.board.Info.TotalStoneLava);
    }


    /// <summary>
    /// Handles level stepping by arrow keys and keyboard entry of the time limit, refreshes the
    /// level name and the Prior button, and then runs board painting. For painting, the left button
    /// places and the right button removes the ActiveOperation on each newly focused tab while the
    /// button is held.
    /// </summary>
    private void Update()
    {

        // Arrow keys save and step through the same path as the Next and Prior buttons, and they
        // do not check whether btPrior is shown.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            PriorLevel();

        if (Input.GetKeyDown(KeyCode.RightArrow))
            NextLevel();

        // The label stays solid orange when the time limit is not being edited.
        if (!EditingTime)
        {
            labelTimeLimitValue.color = new Color32(255, 142, 0, 255);

        }
        else
        {
            // Time.time % 2 truncated to an int is 0 during the first second of each two-second
            // period. At 4.2 s, 4.2 % 2 = 0.2 gives 0, so the label is opaque white; at 3.4 s, 1.4
            // gives 1, so it is transparent. The label therefore blinks once per second.
            if (((int)(Time.time % 2) == 0))
                labelTimeLimitValue.color = new Color32(255, 255, 255, 255);
            else
                labelTimeLimitValue.color = new Color32(255, 255, 255, 0);
        }

        if (Input.anyKeyDown)
        {
            if (EditingTime)

            {
                int NumeroPressionado = -1;
                // Input.inputString holds the characters typed this frame, and only digit text
                // parses. Typing 1 and then 2 makes EditingTimeText "12", and TimeLimit becomes 12
                // after the second key, so the limit changes as the player types.
                if (int.TryParse(Input.inputString, out NumeroPressionado))
                {
                    EditingTimeText += NumeroPressionado;
                    Int32.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
                }

                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    // Return applies the typed text and empties it, so the next edit starts from
                    // nothing.
                    Int32.TryParse(EditingTimeText, out Board.board.Info.TimeLimit);
                    EditingTimeText = "";
                    EditingTime = false;

                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape only leaves editing mode; TimeLimit keeps whatever was already parsed
                    // from the digits typed.
                    EditingTime = false;
                }
            }


        }


        // Level -1 is the marker for a board that has never been saved.
        labelLevelName.text = Board.board.Info.Level == -1 ? "New" : Board.board.Info.Level.ToString();

        // Level 1 is the first level, so the Prior button is hidden there.
        btPrior.gameObject.SetActive(Main.main.Player.SaveData.CurrentLevel > 1);


        LevelTokens.Update();

        // Edits happen only when a tab has focus, the click is not suppressed, and that tab
        // reports it can be edited. TabFocused is tested as a bool through Unity's object-to-bool
        // conversion.
        if ((!IgnoreClick && BoardTab.TabFocused) && (BoardTab.TabFocused.CanBeEdited()))
        {
            if (Input.GetMouseButton(0))
            {
                // The guard stops a held button from repeating on the same tab, while dragging
                // applies the operation once to each newly entered tab.
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;
                    switch (ActiveOperation)
                    {
                        // The default SetLastTabVisible clears gold and grass and shows the tab;
                        // the token is then removed, leaving an empty visible tab.
                        case EditorOperation.CreateTab:
                            {

                                SetLastTabVisible();
                                LastTabEdited.Token?.Extermina(false);
                            }
                            break;

                        // Fills the first of Key1 to Key4 whose board field is null. When all four
                        // are set, the tab is still cleared but no key is spawned.
                        case EditorOperation.Key:
                            {

                                SetLastTabVisible();
                                LastTabEdited.Token?.Extermina(false);
                                if (Board.board.Key1 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Key1);
                                }
                                else if (Board.board.Key2 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Key2);
                                }
                                else if (Board.board.Key3 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Key3);
                                }
                                else if (Board.board.Key4 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Key4);
                                }
                            }
                            break;

                        // Works like the key case, using the four lock slots on the board.
                        case EditorOperation.Lock:
                            {

                                SetLastTabVisible();
                                LastTabEdited.Token?.Extermina(false);
                                if (Board.board.Lock1 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Lock1);
                                }
                                else if (Board.board.Lock2 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Lock2);
                                }
                                else if (Board.board.Lock3 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Lock3);
                                }
                                else if (Board.board.Lock4 == null)
                                {
                                    LastTabEdited.SpawnToken(false, TipoToken.Lock4);
                                }

                            }
                            break;
                        case EditorOperation.Gold:
                            {

                                // Left click toggles gold between 0 and 1, and Configure refreshes
                                // the tab after the change.
                                LastTabEdited.GoldTile = LastTabEdited.GoldTile == 1 ? 0 : 1;
                                LastTabEdited.Configure();

                            }
                            break;

                        case EditorOperation.Grass:
                            {
                                LastTabEdited.Grass = !LastTabEdited.Grass;
                                LastTabEdited.Configure();
                            }
                            break;
                        case EditorOperation.Rock:
                            {

                                // Passing false keeps the tab's gold and grass while making it
                                // visible, and the existing token is replaced. Most placement
                                // operations below follow this same three-step pattern.
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Rock);
                            }
                            break;
                        case EditorOperation.Earth:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Earth);
                            }
                            break;

                        case EditorOperation.EarthGoldNugget:
                            {

                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);

                                LastTabEdited.SpawnToken(false, TipoToken.EarthGoldNugget);
                            }
                            break;

                        case EditorOperation.Earth_TNTBarrel:
                            {

                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);

                                LastTabEdited.SpawnToken(false, TipoToken.EarthTNTBarrel);
                            }
                            break;
                        case EditorOperation.Earth_Dynamite:
                            {

                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);

                                LastTabEdited.SpawnToken(false, TipoToken.EarthDynamite);
                            }
                            break;
                        case EditorOperation.Earth_Bomb:
                            {

                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);

                                LastTabEdited.SpawnToken(false, TipoToken.EarthBomb);
                            }
                            break;

                        // Portals only set the flag to 1; the tab's visibility and token are left
                        // as they are. A right click sets both portal flags to -1.
                        case EditorOperation.PortalIN:
                            {
                                LastTabEdited.PortalIN = 1;
                            }
                            break;
                        case EditorOperation.PortalOUT:
                            {
                                LastTabEdited.PortalOUT = 1;
                            }
                            break;

                        case EditorOperation.StoneLava:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);

                                LastTabEdited.SpawnToken(false, TipoToken.StoneLava);
                            }
                            break;
                        case EditorOperation.Box:
                            {
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Box);
                            }
                            break;
                        case EditorOperation.PowerUp_Dynamite:
                            {
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.BoardPowerUp_Dynamite);
                            }
                            break;
                        case EditorOperation.PowerUp_TNTBarrel:
                            {
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.BoardPowerUp_TNTBarrel);
                            }
                            break;
                        case EditorOperation.PowerUp_Bomb:
                            {
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.BoardPowerUp_Bomb);
                            }
                            break;
                        case EditorOperation.LevelItem:
                            {
                                // Like CreateTab and Key, this clears gold and grass before
                                // spawning a level item that uses the ActiveLevelItem sprite.
                                SetLastTabVisible();
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.LevelItem, ActiveLevelItem);
                            }
                            break;

                        case EditorOperation.Imp:
                            {
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Imp);
                            }
                            break;

                        case EditorOperation.Bigrock:
                            {

                                SetLastTabVisible(false);
                                // Bigrock keeps an existing token and only adds the pattern to it.
                                // On an empty tab a plain token is spawned first, so PresoPattern
                                // has a token to be set on.
                                if (!LastTabEdited.Token)
                                    LastTabEdited.SpawnToken(false, TipoToken.Token);

                                LastTabEdited.Token.PresoPattern = TabObstacle.BigRock;
                            }
                            break;
                        case EditorOperation.Ice:
                            {

                                // Unlike Bigrock, Ice always replaces the token with a new plain
                                // token before setting the pattern.
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                LastTabEdited.Token.PresoPattern = TabObstacle.Ice;
                            }
                            break;

                        case EditorOperation.Metal:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Metal);
                            }
                            break;
                        case EditorOperation.NoSpawn:
                            {
                                // Left click toggles NoSpawn only on visible tabs; hidden tabs are
                                // left unchanged.
                                if (LastTabEdited.Visible)
                                    LastTabEdited.NoSpawn = !LastTabEdited.NoSpawn;
                            }
                            break;
                        case EditorOperation.EmptyAtStart:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.Emptyatstart = !LastTabEdited.Emptyatstart;
                            }
                            break;

                        case EditorOperation.Chain:
                            {

                                // Works the same way as Ice, using the Chain pattern.
                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                                LastTabEdited.Token.PresoPattern = TabObstacle.Chain;
                            }
                            break;


                        case EditorOperation.Token:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.Token);
                            }
                            break;

                        case EditorOperation.PowerUpHammer:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpHammer);
                            }
                            break;

                        case EditorOperation.PowerUpLightning:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpLightning);
                            }
                            break;

                        case EditorOperation.PowerUpStake:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpStake);
                            }
                            break;

                        case EditorOperation.PowerUpTorch:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpTorch);
                            }
                            break;
                        case EditorOperation.PowerUpWand:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpWand);
                            }
                            break;
                        case EditorOperation.PowerUpWhirlwind:
                            {

                                SetLastTabVisible(false);
                                LastTabEdited.Token?.Extermina(false);
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUpWhirlwind);
                            }
                            break;

                    }

                }

            }
            else if (Input.GetMouseButton(1))
            {
                // The right button uses the same once-per-tab guard as the left button.
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;
                    switch (ActiveOperation)
                    {
                        case EditorOperation.CreateTab:
                            {

                                // Hiding a tab resets it fully: the token is removed, gold is set
                                // to 0 and grass is turned off, and the borders are rebuilt
                                // because the board outline changed. A tab that is already hidden
                                // is left alone.
                                if (LastTabEdited.Visible)
                                {
                                    LastTabEdited.Visible = false;
                                    LastTabEdited.Token?.Extermina(false);
                                    LastTabEdited.GoldTile = 0;
                                    LastTabEdited.Grass = false;
                                    LastTabEdited.Configure();
                                    Board.board.CreateBorders();

                                }

                            }
                            break;

                        case EditorOperation.PortalIN:
                        case EditorOperation.PortalOUT:
                            {
                                // Either portal operation clears both flags to -1.
                                LastTabEdited.PortalIN = -1;
                                LastTabEdited.PortalOUT = -1;
                            }
                            break;

                        // Shared removal for the placement operations. Some of them remove in two
                        // stages below, and every path through this case ends by clearing grass.
                        case EditorOperation.Grass:
                        case EditorOperation.Earth:
                        case EditorOperation.EarthGoldNugget:
                        case EditorOperation.Metal:
                        case EditorOperation.Rock:
                        case EditorOperation.Ice:
                        case EditorOperation.Imp:
                        case EditorOperation.Box:
                        case EditorOperation.PowerUp_Dynamite:
                        case EditorOperation.PowerUp_Bomb:
                        case EditorOperation.PowerUp_TNTBarrel:
                        case EditorOperation.Earth_Dynamite:
                        case EditorOperation.Earth_Bomb:
                        case EditorOperation.Earth_TNTBarrel:
                        case EditorOperation.Key:
                        case EditorOperation.Lock:

                        case EditorOperation.Bigrock:

                        case EditorOperation.PowerUpHammer:
                        case EditorOperation.PowerUpLightning:
                        case EditorOperation.PowerUpStake:
                        case EditorOperation.PowerUpTorch:
                        case EditorOperation.PowerUpWand:
                        case EditorOperation.PowerUpWhirlwind:

                        case EditorOperation.StoneLava:
                            {
                                // Bigrock calls RemoveBigRock first; because Bigrock matches none
                                // of the branches that follow, the final else then also removes
                                // the token.
                                if (ActiveOperation == EditorOperation.Bigrock && LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.RemoveBigRock();
                                }


                                // Earth removes in two stages: a token showing earth_01 is
                                // switched to earth_02, and a token showing any other sprite is
                                // removed. Two separate right clicks on an earth_01 tile therefore
                                // swap the sprite and then remove the token.
                                if (ActiveOperation == EditorOperation.Earth)
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        if (LastTabEdited.Token.tokenSprite.sprite.name == "earth_01")
                                        {
                                            LastTabEdited.Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_02");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }
                                else if (ActiveOperation == EditorOperation.EarthGoldNugget)
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        if (LastTabEdited.Token.tokenSprite.sprite.name == "earth_gold_nugget_1")
                                        {
                                            LastTabEdited.Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_gold_nugget_2");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }

                                else if (ActiveOperation == EditorOperation.Earth_TNTBarrel)
                                {
                                    // A token showing earth_01 gets the earth_tnt_barrel sprite,
                                    // and any other sprite removes the token; the Dynamite and
                                    // Bomb branches below follow the same rule with their own
                                    // sprites.
                                    if (LastTabEdited.Token)
                                    {
                                        if (LastTabEdited.Token.tokenSprite.sprite.name == "earth_01")
                                        {
                                            LastTabEdited.Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_tnt_barrel");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }
                                else if (ActiveOperation == EditorOperation.Earth_Dynamite)
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        if (LastTabEdited.Token.tokenSprite.sprite.name == "earth_01")
                                        {
                                            LastTabEdited.Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_dynamite");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }
                                else if (ActiveOperation == EditorOperation.Earth_Bomb)
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        if (LastTabEdited.Token.tokenSprite.sprite.name == "earth_01")
                                        {
                                            LastTabEdited.Token.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_bomb");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }
                                else if (ActiveOperation == EditorOperation.Ice)
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        // Ice checks the Obstacle sprite rather than tokenSprite:
                                        // ice_01 becomes ice_02, and anything else removes the
                                        // token.
                                        if (LastTabEdited.Token.Obstacle.sprite.name == "ice_01")
                                        {
                                            LastTabEdited.Token.Obstacle.sprite = Main.main.LevelSpriteAtlas.GetSprite("ice_02");
                                        }
                                        else
                                        {
                                            LastTabEdited.Token?.Extermina(false);
                                        }
                                    }
                                }
                                else
                                {
                                    if (LastTabEdited.Token)
                                    {
                                        LastTabEdited.Token?.Extermina(false);
                                    }
                                }
                             
                                // Grass is cleared for every operation in this group, after the
                                // token has been handled.
                                LastTabEdited.Grass = false;

                            }
                            break;


                        case EditorOperation.LevelItem:
                            {
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);
                            }
                            break;


                        case EditorOperation.Gold:
                            {
                                // A right click always sets gold to 0 instead of toggling it.
                                LastTabEdited.GoldTile = 0;
                                LastTabEdited.Configure();
                            }
                            break;

                        case EditorOperation.NoSpawn:
                            {
                                // Right click only switches NoSpawn off, and only on visible tabs.
                                if (LastTabEdited.Visible)
                                    LastTabEdited.NoSpawn = false;
                            }
                            break;
                        case EditorOperation.EmptyAtStart:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.Emptyatstart = false;
                            }
                            break;

                        case EditorOperation.Chain:
                            {
                                // Chain removal shows the tab while keeping its gold and grass,
                                // and then removes the token.
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token?.Extermina(false);
                            }
                            break;

                    }


                }
            }

            else
            {
                // With no button held, the last tab is forgotten, so the next press can edit the
                // same tab again.
                LastTabEdited = null;
            }
        }
        // Reset every frame, including frames where nothing was edited.
        IgnoreClick = false;

    }
    /// <summary>
    /// Prepares LastTabEdited for a placement. With ClearGold true (the default), it zeroes gold
    /// and grass; Configure then refreshes the tab, and a hidden tab is made visible with its
    /// borders rebuilt. It reads LastTabEdited, so Update calls it only after assigning that field.
    /// </summary>
    void SetLastTabVisible(bool ClearGold = true)
    {
        if (ClearGold)
        {
            LastTabEdited.GoldTile = 0;
            LastTabEdited.Grass = false;
        }

        LastTabEdited.Configure();
        if (!LastTabEdited.Visible)
        {
            LastTabEdited.Visible = true;
            Board.board.CreateBorders();
        }
    }

    /// <summary>
    /// Builds a blank 15 by 12 board at tab size 65 and marks it unsaved with level -1 in both the
    /// board and the player data. The Next, Save and New buttons stay hidden until SaveOk or Load
    /// shows them again, and Save and Play send a -1 board to the Save As dialog.
    /// </summary>
    public void EditorNew()
    {
        // Size and tab dimensions are written to Board.Info before NewBoard is called.
        Board.Info.TotalColunas = 15;
        Board.Info.TotalLinhas = 12;
        Board.Info.TabWidth = 65;
        Board.Info.TabHeight = 65;

        btNext.gameObject.SetActive(false);
        btSave.gameObject.SetActive(false);
        btNew.gameObject.SetActive(false);

        Board.NewBoard();
        Board.board.Info.Level = -1;
        Main.main.Player.SaveData.CurrentLevel = -1;

        // Uses the same range as the counts in FixedUpdate, making 14 by 11 tabs visible on a 15
        // by 12 board.
        for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Board.board.Info.TotalLinhas - 1; j++)
            {
                Board.board.Tabs[i, j].Visible = true;

            }
        }
        // Borders are rebuilt once, after every tab in the range has been made visible.
        Board.board.CreateBorders();
    }


    /// <summary>
    /// Unity reports eulerAngles in the range 0 to 360, so the -90 set in Start reads back as 270.
    /// From that hidden pose the panel rotates to 0 with a bounce over 0.5 s; from any other pose
    /// it rotates back to -90.
    /// </summary>
    public void ShowHideAvailableTokens()
    {
        if (AvailableTokens.transform.eulerAngles.y == 270)
            AvailableTokens.transform.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutBounce);
        else
            AvailableTokens.transform.DOLocalRotate(new Vector3(0, -90, 0), 0.5f).SetEase(Ease.InBounce);

    }

    /// <summary>
    /// Inverse of SetAvailableTokens: each toggle is ticked when the name of its Image sprite
    /// appears in the board's list, so both methods match tokens by sprite name. The label count is
    /// taken from the list after the toggles have been set.
    /// </summary>
    public void LoadAvailableTokens()
    {
        Toggle[] Toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        // Each toggle changed here rebuilds the list from the toggles (SetAvailableTokens), so the
        // loaded names are read from a copy.
        var loaded = Board.board.Info.AvailableTokens.ToList();
        foreach (var Toggle in Toggles)
        {
            Toggle.isOn = loaded.Contains(Toggle.GetComponent<Image>().sprite.name);
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";

    }

    /// <summary>
    /// Rebuilds the list from scratch using only the ticked toggles, so its order follows the order
    /// GetComponentsInChildren returns them in, and then updates the count label.
    /// </summary>
    public void SetAvailableTokens()
    {
        Board.board.Info.AvailableTokens.Clear();
        Toggle[] Toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (var Toggle in Toggles)
        {
            if (Toggle.isOn)
                Board.board.Info.AvailableTokens.Add(Toggle.GetComponent<Image>().sprite.name);
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";

    }
    /// <summary>
    /// A board at level -1 has no level number yet, so it goes to the Save As dialog; any other
    /// board is written straight away.
    /// </summary>
    public void Save()
    {

        if (Board.board.Info.Level != -1)
        {
            SaveOk();
        }
        else
        {
            SaveAs();
        }
    }


    public void SaveAs()
    {

        Dialogs.ShowDialog(formSave, 0);
    }

    /// <summary>
    /// Shows the Next, Save and New buttons that EditorNew hid, then opens the load dialog.
    /// </summary>
    public void Load()
    {

        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);

        Dialogs.ShowDialog(formLoad, 0);
    }

    /// <summary>
    /// Writes the board under its current Level and syncs the player's CurrentLevel, so the Next
    /// and Prior steps start from that level. It then pops a saved label and stores the number
    /// under EditorLevel so the next Start reopens this level.
    /// </summary>
    public void SaveOk()
    {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);

        Main.main.Player.SaveData.CurrentLevel = Board.board.Info.Level;
        BoardSaveLoad.Instance.Save(Board.board);

        labelLevelSaved.gameObject.SetActive(true);
        labelLevelSaved.text =String.Format("Level {0} Saved! \n{1}", Board.board.Info.Level,
            Board.board.Info.Difficulty.AsText());

        // The label grows from scale 0 to 1 in 0.5 s; the second tween starts after a 1 s delay
        // and shrinks it back in 0.5 s. The label therefore stays at full size for about half a
        // second and is gone about 1.5 s after the save.
        labelLevelSaved.transform.localScale = new Vector3(0, 0, 1);
        labelLevelSaved.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        labelLevelSaved.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1);


        PlayerPrefs.SetInt("EditorLevel", Board.board.Info.Level);


    }

    /// <summary>
    /// Saves the current level before leaving it, clears the board, and runs the load in a
    /// coroutine.
    /// </summary>
    public void NextLevel()
    {
        SaveOk();

        BoardSaveLoad.ClearCurrentBoard();

        StartCoroutine(NextLevelCoroutine());

    }

    IEnumerator NextLevelCoroutine()
    {
        // Defers the load to the end of the frame in which the board was cleared.
        yield return new WaitForEndOfFrame();

        Main.main.Player.SaveData.CurrentLevel++;
        // If the next level fails to load, the counter is restored and the current level reloads.
        // For example, on level 7 with no level 8 at this difficulty, CurrentLevel becomes 8, the
        // load fails, and the counter goes back to 7, which is loaded again.
        if (!BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Board.board.Info.Difficulty, false, true))
        {
            Main.main.Player.SaveData.CurrentLevel--;
            BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Board.board.Info.Difficulty, false, true);
        }

    }

    public void PriorLevel()
    {
        SaveOk();
        BoardSaveLoad.ClearCurrentBoard();
        StartCoroutine(PriorLevelCoroutine());
    }

    /// <summary>
    /// Mirrors NextLevelCoroutine: it steps down one level and reloads the current one when that
    /// load fails.
    /// </summary>
    IEnumerator PriorLevelCoroutine()
    {
        yield return new WaitForEndOfFrame();
        Main.main.Player.SaveData.CurrentLevel--;
        if (!BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Board.board.Info.Difficulty, false, true))
        {
            Main.main.Player.SaveData.CurrentLevel++;
            BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Board.board.Info.Difficulty, false, true);
        }

    }

    /// <summary>
    /// Saves the level, copies its difficulty to the player, fades out and hides the editor, then
    /// switches to play mode after two seconds.
    /// </summary>
    public void Play()
    {

        // An unsaved board cannot be played, so the Save As dialog is opened instead.
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();

        // The level is played at the difficulty it was edited in.
        Main.main.Player.SaveData.Difficulty = Board.board.Info.Difficulty;

        Board.board.FadeOut();
        EditorLevelShowHide.SetTrigger("Hide");
        Board.board.LevelUI.btBackToEditor.gameObject.SetActive(false);

        FadingOut = true;

        // After the two-second fade, the board is cleared, editor mode is switched off and the
        // level camera is turned on. Deactivating the editor's parent object also deactivates this
        // component's object, so Update stops running.
        DOVirtual.DelayedCall(2f, () =>
        {
            FadingOut = false;
            BoardSaveLoad.ClearCurrentBoard();
            Board.board.EditorMode = false;
            CameraLevel.gameObject.SetActive(true);
            Board.board.LevelUI.btBackToEditor.gameObject.SetActive(false);
            instance.transform.parent.gameObject.SetActive(false);
        });


    }

    public void NextBackground()
    {
        // Backgrounds wrap within 1 to 8: from 8 the value goes to 9 and then back to 1.
        // LoadBackground applies the new value.
        Board.board.Info.Background++;
        if (Board.board.Info.Background > 8)
            Board.board.Info.Background = 1;

        Board.board.LoadBackground();
    }

    public void PriorBackground()
    {
        // Wraps the other way: from 1 the value goes to 0 and then to 8.
        Board.board.Info.Background--;
        if (Board.board.Info.Background < 1)
            Board.board.Info.Background = 8;

        Board.board.LoadBackground();
    }



    public void MoreMovimentsLimit()
    {
        // The step is 100 with LeftAlt, 10 with LeftShift and 1 otherwise; Alt wins when both keys
        // are held. There is no upper bound.
        Board.board.Info.MovementsLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }


    public void LessMoviments()
    {
        // Clamped at 0; for example, 5 minus a Shift step of 10 gives -5, which becomes 0.
        Board.board.Info.MovementsLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.MovementsLimit < 0)
            Board.board.Info.MovementsLimit = 0;

    }

    public void MoreTime()
    {
        // Uses the same 100, 10 or 1 step rule as the movement limit.
        Board.board.Info.TimeLimit +=Input.GetKey(KeyCode.LeftAlt)? 100: Input.GetKey(KeyCode.LeftShift)? 10 : 1;
    }

    public void LessTime()
    {
        // Clamped at 0 in the same way as the movement limit.
        Board.board.Info.TimeLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.TimeLimit < 0)
            Board.board.Info.TimeLimit = 0;

    }

    /// <summary>
    /// Turns every toggle off, then turns on five chosen at random. Ordering by a fresh Guid per
    /// element gives a random permutation, and the first five are taken. At least five toggles are
    /// required; with fewer, Shuffled[i] throws IndexOutOfRangeException. The final
    /// SetAvailableTokens rebuilds the list from the toggle states, so it ends up holding exactly
    /// the ticked names.
    /// </summary>
    public void ShuffleTokens()
    {

        Board.board.Info.AvailableTokens.Clear();

        Toggle[] Toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (var Toggle in Toggles)
        {
            Toggle.isOn = false;
        }

        Toggle[] Shuffled = Toggles.OrderBy(n => Guid.NewGuid()).ToArray();

        for (int i = 0; i < 5; i++)
        {
            Shuffled[i].isOn = true;
            Board.board.Info.AvailableTokens.Add(Shuffled[i].GetComponent<Image>().sprite.name);

        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
        SetAvailableTokens();
    }


    public void LessLevelItems()
    {
        // Clamped at 0, so repeated presses cannot make the count negative.
        Board.board.Info.MaxLevelItems--;
        if (Board.board.Info.MaxLevelItems < 0)
            Board.board.Info.MaxLevelItems = 0;
    }

    public void MoreLevelItems()
    {
        Board.board.Info.MaxLevelItems++;
        if (Board.board.Info.MaxLevelItems < 0)
            Board.board.Info.MaxLevelItems = 0;
    }

    public void SetActiveKeyLock()
    {
        // A ticked toggle means the key is unlocked. Borders are rebuilt once after all four flags
        // are set.
        Board.board.Key1Locked = !Key1.isOn;
        Board.board.Key2Locked = !Key2.isOn;
        Board.board.Key3Locked = !Key3.isOn;
        Board.board.Key4Locked = !Key4.isOn;

        Board.board.CreateBorders();
    }

    public void Logs()
    {
        // Points the log frame at the current level with AllLevels switched off before the dialog
        // is shown.
        frameLog.Level = Board.board.Info.Level;
        frameLog.AllLevels.isOn = false;
        Dialogs.ShowDialog(frameLog.gameObject, 0);

    }
}
