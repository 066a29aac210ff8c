/*
 * Runs the aquarium hub screen between levels. It shows bought items, starts levels and steps
 * through tutorial and story dialogs. On enable it disables the board, refreshes every
 * AquariumItem and checks for dialogs. Update repeats the dialog check whenever no dialog is
 * visible and the UI is not blocked, so unseen dialogs are shown one after another in the order
 * CheckDialogs lists them. Play cross-fades into a level through the background canvas camera, and
 * BackToAquarium reverses that fade and clears the board. A dialog's tag is saved once it has run
 * through, so each tagged dialog shows at most once per save.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AquariumUI : MonoBehaviour
{
    [Header("Loading")]
    public GameObject Level;
    public GameObject CameraLevel;
    public CanvasGroup CanvasGroupBackground;
    [Header("Help")]
    public RectTransform btPlay;
    public RectTransform btShop;
    public RectTransform btBook;
    public RectTransform btBuy;
    public RectTransform TabDecoration;
    public ArrowHelp ArrowHelp;
    public StoreItemCard btFirstFish;
    public ArrowHelp ArrowFirstFish;
    public StoreItemCard btFirstDecoration;
    public ArrowHelp ArrowFirstDecoration;
    public StoreItemCard Clownfish;
    public StoreItemCard SeaHorse;
    public StoreItemCard PufferFish;
    public StoreItemCard RedHind;
    public StoreItemCard Octopus;
    public StoreItemCard CreepyHand;
    public StoreItemCard BlackCat;
    public StoreItemCard Cauldron;
    public StoreItemCard WitchStatue;
    [Header("Editor")]
    public AquariumDialog   AquariumDialog;
    public Camera           CameraAquarium;
    public RectTransform    DiamondBar;
    public frameShop        frameShop;
    public ParticleSystem   WaterBubbles;
    public Dialog           formMemu;
    public Animator         InterfaceAnimator;
    public List<AquariumItem>   AquariumItems = new List<AquariumItem>();
    /// <summary>
    /// Set by ViewSanctuarium; the next left click in Update clears it and plays the interface's
    /// Show trigger.
    /// </summary>
    public bool             HideInterface;
    
    /// <summary>
    /// Static handle set in Awake, used by AquariumItem to find the diamond bar.
    /// </summary>
    public static AquariumUI instance;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        WaterBubbles.Play();
    }

    void OnEnable()
    {
        // The board stays disabled while the aquarium is shown; Play enables it again.
        Board.board.enabled = false;
        foreach (var item in AquariumItems)
        {
            item.ShowIfBought();
        }
        CheckDialogs();
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMemu);
    }

    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void Update()
    {
        if (Main.main.isCheatEnabled)
        {
            if (Input.GetKeyDown(KeyCode.U))
            {
                // Cheat key: sets the unlocked level to 100.
                Main.main.Player.SaveData.UnlockedLevel = 100;
            }
            
        }
        if (HideInterface)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HideInterface = false;
                InterfaceAnimator.SetTrigger("Show");
            }
        }
        // Runs every frame. CheckDialog returns at once while a dialog is open, so this only shows
        // the next unseen dialog after the current one has closed.
        if (!Dialogs.IsThereAnyVisible && !Main.main.IsUiBlocked)
            CheckDialogs();
    }

    public void Play()
    {
        // In demo builds, levels above 50 show the demo-ended form instead of loading.
        if (Main.main.Config.Demo && Main.main.Player.SaveData.CurrentLevel > 50)
        {
            Dialogs.ShowDialog(Main.main.formDemoEnded);
            return;
        }
        Board.board.enabled = true;
        WaterBubbles.Stop();
        Level.gameObject.SetActive(true);
        BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Main.main.Player.SaveData.Difficulty, true, true);
        Board.board.LoadBackground();
        // Depth 10 draws the background camera above the other cameras while it fades in over 0.5
        // s. Afterwards it drops to -2, the level camera takes over and the aquarium deactivates.
        CanvasGroupBackground.GetComponent<Camera>().depth = 10;
        CanvasGroupBackground.alpha = 0;
        CanvasGroupBackground.DOFade(1, 0.5f).OnComplete(() =>
        {
            CanvasGroupBackground.GetComponent<Camera>().depth = -2;
            CameraLevel.gameObject.SetActive(true);
            gameObject.SetActive(false);
            
        });
    }

    internal void BackToAquarium()
    {
        // Reactivating the aquarium before the fade runs OnEnable again, which refreshes the items
        // and checks for dialogs.
        CanvasGroupBackground.GetComponent<Camera>().depth = 10;
        gameObject.SetActive(true);
        CanvasGroupBackground.DOFade(0, 0.5f).OnComplete(() =>
        {
            WaterBubbles.Play();
            // The level's background and board are cleared only after the fade has hidden them.
            Board.board.UnloadBackground();
            BoardSaveLoad.ClearCurrentBoard();
            CanvasGroupBackground.GetComponent<Camera>().depth = -2;
            CameraLevel.gameObject.SetActive(false);
            gameObject.SetActive(true);
        });
    }

    public void Shop()
    {
        Dialogs.ShowDialog(frameShop.gameObject);
    }

    public void Book()
    {
        ArrowHelp.Hide();
        Main.main.frameBook.Show(true);
        
    }

    public void CheckDialog(string tag, string[] dialogs, System.Action onShow = null, System.Action onHide = null)
    {
        // Shows at most one dialog at a time. The call does nothing while the aquarium dialog
        // object is active, any dialog is visible or the UI is blocked. It also does nothing if
        // the tag is already saved as seen.
        if (AquariumDialog.gameObject.activeSelf || Dialogs.IsThereAnyVisible || Main.main.IsUiBlocked)
            return;
        if (!Main.main.Player.SaveData.AquariumDialogs.Contains(tag))
        {
            AquariumDialog.Show(tag, dialogs, onShow, onHide);
        }

    }

    void CheckDialogs()
    {
        // Level conditions use exact equality, so each level dialog can only appear while that
        // specific level is the unlocked one. For example, a new save at level 1 shows three lines
        // and then points the arrow 150 units above the Play button.
        if (Main.main.Player.SaveData.UnlockedLevel == 1)
        {
             CheckDialog("dialog1", new string[] { "dialog1", "dialog2", "dialog3" }, null, ()=>
             {
                 ArrowHelp.Show(btPlay.transform.position.Translate(0, 150, 0), ArrowDirection.Down);
             });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 2)
        {
             CheckDialog("dialog4", new string[] { "dialog4" }, null, () =>
             {
                 ArrowHelp.Show(btShop.transform.position.Translate(0, 150, 0), ArrowDirection.Down);
             });
             // The second level-2 dialog is only offered once the first fish has been bought.
             if(btFirstFish.Bought)
                CheckDialog("dialog5", new string[] { "dialog5" });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 3)
        {
             CheckDialog("dialog6", new string[] { "dialog6" }, null, () =>
             {
                 ArrowHelp.Show(btShop.transform.position.Translate(0, 150, 0), ArrowDirection.Down);
             });
             if(btFirstDecoration.Bought)
                CheckDialog("dialog7", new string[] {"dialog7"});
        }
        // Fishes
        if (Clownfish.Bought)
            CheckDialog("dialog8", new string[] { "dialog8" });
        if (SeaHorse.Bought)
            CheckDialog("dialog9", new string[] { "dialog9" });
        if (PufferFish.Bought)
            CheckDialog("dialog10", new string[] { "dialog10" });
        if (RedHind.Bought)
            CheckDialog("dialog11", new string[] { "dialog11" });
        if (Octopus.Bought)
            CheckDialog("dialog12", new string[] { "dialog12" });
        // Decoration
        if (CreepyHand.Bought)
            CheckDialog("dialog13", new string[] { "dialog13" });
        if (BlackCat.Bought)
            CheckDialog("dialog14", new string[] { "dialog14" });
        if (Cauldron.Bought)
            CheckDialog("dialog15", new string[] { "dialog15" });
        if (WitchStatue.Bought)
            CheckDialog("dialog16", new string[] { "dialog16" });
        if (Main.main.Player.SaveData.UnlockedLevel == 11)
        {
            CheckDialog("dialog19", new string[] { "dialog19" });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 16)
        {
            CheckDialog("dialog17", new string[] { "dialog17" });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 26)
        {
            CheckDialog("dialog20", new string[] { "dialog20" });
        }
        if (Main.main.Player.SaveData.UnlockedLevel == 41)
        {
            CheckDialog("dialog18", new string[] { "dialog18" });
        }
        // Offered once every shop card is bought; the two lines play as one dialog.
        if (EverythingIsBought)
            CheckDialog("game_end1", new string[] { "game_end1", "game_end2" });
        // Beyond level 100 the game is in free play, and a current level above 100 wraps back to
        // 1.
        if (Main.main.Player.SaveData.UnlockedLevel > 100)
        {
            if (Main.main.Player.SaveData.NeedShowEnd)
            {
                // The flag is cleared once the free-play help shows; while another dialog is open
                // the check is retried on a later Update.
                CheckDialog("help_freeplay", new string[] { "help_freeplay" }, () =>
                {
                    Main.main.Player.SaveData.NeedShowEnd = false;
                    ArrowHelp.Show(btBook.transform.position.Translate(0, -150, 0), ArrowDirection.Up);
                }, () =>
                {
                    ArrowHelp.Hide();
                });
            }
            if (Main.main.Player.SaveData.CurrentLevel > 100)
                Main.main.Player.SaveData.CurrentLevel = 1;
        }
    }

    /// <summary>
    /// True when no shop card is unbought, so an empty card list also counts as everything bought.
    /// </summary>
    public bool EverythingIsBought
    {
        get
        {
            return
                !frameShop.StoreItemCards.Exists(c => !c.Bought);
        }
    }

    public void ViewSanctuarium()
    {
        // Hides the interface and the menu so the aquarium can be viewed until the next click.
        InterfaceAnimator.SetTrigger("Hide");
        HideInterface = true;
        Dialogs.CloseDialog(formMemu);
    }
}
