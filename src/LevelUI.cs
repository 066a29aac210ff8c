/*
 * Runs the level screen: starting and restarting a level, the move and timer readouts, the
 * out-of-moves and time-over dialogs, and leaving for the editor, the aquarium or the credits.
 * StartLevel zeroes the statistics, loads the saved current level, starts the board and plays the
 * intro. Playing stays false until FinishLevelStart sets it and starts the board's game, and
 * Update checks for the end dialogs only while Playing is set. Coins are recorded on enable and
 * written back on restart, and on disable while NeedResetGold is true, so coins from an unfinished
 * attempt are undone.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour
{
    public bool AutoStart;
    public Camera CameraInterface;
    public Camera CameraBackground;
    /// <summary>
    /// Static, so it outlives this component; StartLevel uses it to notice when a different level
    /// is played.
    /// </summary>
    public static int LastLevelPlayed = -1;
    /// <summary>
    /// Raised once per change of level, not per restart.
    /// </summary>
    public static int LevelsInARow = 0;

    public AquariumUI AquariumUI;
    [Header("Editor")]
    public GameObject btBook;
    public Animator Animator;
    public GameObject btBackToEditor;
    public LevelTutorial LevelTutorial;
    public LevelGoals LevelGoals;
    public GameObject MovesInterface;
    public TextMeshPro LevelStartText;


    [Header("Dialogs")]
    public formLevelCompleted formLevelCompleted;
    public Dialog formMenu;
    public Dialog formNoMovesLeft;
    public Dialog formTimeOver;
    public formBuyPowerUp formBuyPowerUp;
    public formPowerUpUnlocked formPowerUpUnlocked;

    [Header("Effects")]
    public ParticleSystem WatterBooblesGo;
    public ParticleSystem WatterBooblesBack;

    [Header("Config")]
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelCoin;
    public RectTransform PanelTime;
    public TextMeshProUGUI TimeLeftLabel;
    public RectTransform PanelMovements;
    public TextMeshProUGUI MovementsLeftLabel;
    public Image MovementsLeftInfinity;
    public I2.TextAnimation.TextAnimation labelNoValidMoves;
    public HintArrow HintArrow;
    public Animator HintArrowPowerUp;

    [Header("Runtime")]
    public bool Playing;
    public RectTransform CanvasFront;
    public static LevelUI instance;
    /// <summary>
    /// While true, disabling the screen puts coins back to GoldOnLevelStart and saves.
    /// </summary>
    public bool NeedResetGold = true;

    [Header("Status")]
    public int GoldOnLevelStart;


    [Header("LevelStartGoal")]
    public CanvasGroup LevelStartGoal;
    public List<Image> LevelStartGoals;
    public List<TextMeshProUGUI> labelLevelStartGoals;

    public void Awake()
    {
        instance = this;
    }

    public void OnEnable()
    {
        NeedResetGold = true;

        Board.board.transform.position = new Vector3(-500, -535, 25);
        Dialogs.CloseModals();


        GoldOnLevelStart = Main.main.Player.SaveData.Coins;
        if (AutoStart)
        {
            // Invoke by name delays the start by 0.1 seconds; the string must stay in step with
            // the StartNow method's name.
            Invoke("StartNow", 0.1f);
        }
    }

    public void StartNow()
    {
        // Putting coins back first undoes those earned in an abandoned attempt, which matters when
        // RestartLevel calls this.
        Main.main.Player.SaveData.Coins = GoldOnLevelStart;
        LevelPowerUpBar.instance.StartPowerUps();
        StartLevel();
    }



    public void OnDisable()
    {
        // Application.isPlaying keeps disables outside play mode from touching save data, and the
        // null check skips the write once Main.main is gone.
        if (NeedResetGold && Application.isPlaying)
        {
            if (Main.main != null)
            {
                Main.main.Player.SaveData.Coins = GoldOnLevelStart;
                Main.main.Save();
            }
        }

    }

    public void Update()
    {
        if (Main.main.isCheatEnabled)
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                Board.board.Skip();
            }
        }

        // The moves panel shows in Challenge and Relaxed modes; inside it, the number shows only
        // in Challenge and the infinity image only in Relaxed.
        MovementsLeftLabel.transform.parent.gameObject.SetActive((Main.main.Player.SaveData.GameMode == GameMode.gmChallenge || Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed));

        MovementsLeftLabel.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);
        // Limit minus moves made, with no clamp, so with 100 and 37 it reads 63.
        MovementsLeftLabel.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();

         TimeLeftLabel.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmTimed);
        // Time left since the first move, rounded and clamped at zero: a TimeLimit of 120 and 45.6
        // seconds played give 74.4, shown as 74.
        TimeLeftLabel.text = GameUtils.SecondsToTimeTextWithOutLabels(Mathf.Clamp(Mathf.RoundToInt(Board.board.Info.TimeLimit - Board.board.Statistics.TimePlayingAfterFirstMove), 0, 999999));

        MovementsLeftInfinity.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed);


        // End checks run only while playing, with no modal open and the board in its playing
        // state.
        if (Playing && Dialogs.Modals.Count == 0 && Board.board.Status == BoardStatus.bsPlaying)
        {
            // Both tick counts must exceed 1 and the board must be fully still, so the dialog
            // waits for falling and spawning to settle first.
            if (!Board.board.HasMovementsAvailable() && Board.board.LastMovementTickCount > 1 && Board.board.EstaTudoRealmenteParado() && Board.board.LastSpawnTickCount > 1)
            {
                // Clearing Playing first stops the next frame from opening the dialog again.
                this.Playing = false;
                Dialogs.ShowDialog(formNoMovesLeft);
            }

            if (!Board.board.HasTimeLeft() && Board.board.LastMovementTickCount > 1 && Board.board.EstaTudoRealmenteParado() && Board.board.LastSpawnTickCount > 1)
            {
                this.Playing = false;
                Dialogs.ShowDialog(formTimeOver);
            }
        }
    }

    public void ShowLevelStart()
    {

        btBackToEditor.gameObject.SetActive(false);
        Animator.SetTrigger("Show");
        labelLevel.text = Main.main.Player.SaveData.CurrentLevel.ToString();
        // Fills the localized levelstart text with the current level number as its argument.
        LevelStartText.SetText(I2.Loc.LocalizationManager.GetTermTranslation("levelstart"), Main.main.Player.SaveData.CurrentLevel);

        LevelStartText.gameObject.SetActive(true);
        LevelStartText.GetComponent<I2.TextAnimation.TextAnimation>().PlayAnim();


        LevelStartGoal.gameObject.SetActive(true);

        // The goal panel fades in over 0.5 seconds; a second tween waits 3 seconds, fades it out,
        // then disables it.
        LevelStartGoal.alpha = 0;
        LevelStartGoal.DOFade(1, 0.5f);
        LevelStartGoal.DOFade(0, 0.5f).SetDelay(3).OnComplete(delegate
        {
            LevelStartGoal.gameObject.SetActive(false);
        });

        LevelTutorial.CanShowHelp = false;
        Show();

        Main.main.SetBlockedUITickCount(2f);
        // Calling Update directly refreshes the move and time labels for the new level in this
        // same frame.
        this.Update();

        Board.board.ShuffleUntilNoMoreMatchs();




        Board.board.ShuffleUntilNoMoreMatchs();

    }
    public void HideInterface(bool Animate = true)
    {
        Animator.SetTrigger("Hide");
    }

    public void FinishLevelStart()
    {
        // Setting Playing lets Update begin its end checks; help is switched back on and the board
        // starts its game.
        Playing = true;
        LevelTutorial.CanShowHelp = true;
        LevelStartText.gameObject.SetActive(false);
        Board.board.StartGame();
    }
    public void Hide()
    {
    }

    private void FadeIn()
    {
        // After the board finishes fading in, the back-to-editor button is hidden and comes back
        // after 3 seconds only if the editor is running.
        Board.board.FadeIn(() =>
        {
            LevelStartText.gameObject.SetActive(true);
            btBackToEditor.gameObject.SetActive(false);
            DG.Tweening.DOVirtual.DelayedCall(3f, () => { btBackToEditor.gameObject.SetActive(BoardEditor.Running); });
        });
    }

    public void Show()
    {
        FadeIn();
    }

    public void RestartLevel()
    {
        // Hides the interface and fades the board out; 2 seconds later StartNow puts coins back,
        // restarts the power-ups and reloads the level.
        HideInterface(true);
        Dialogs.CloseModals();

        Board.board.FadeOut();
        DOVirtual.DelayedCall(2f, () =>
        {
            StartNow();
        });
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }

    public void ShakeLabelGold()
    {
        // DOKill(true) completes any running tween first, so repeated shakes do not stack; Y then
        // scales to 1.2 and back in two 0.3-second yoyo loops.
        this.labelCoin.transform.DOKill(true);
        this.labelCoin.transform.DOScale(new Vector3(1, 1.2f, 1), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBounce);
    }

    public void StartLevel(bool loadBackground = true)
    {
        btBackToEditor.gameObject.SetActive(false);
        Board.board.EditorMode = false;

        Board.board.BoardCamera.enabled = false;
        // Statistics are replaced before loading, so the new attempt starts with zeroed counters.
        Board.board.Statistics = new BoardStatistics();
        // Loads the saved current level at the saved difficulty; loadBackground decides whether
        // its background is loaded too.
        BoardSaveLoad.Instance.Load(Main.main.Player.SaveData.CurrentLevel, Main.main.Player.SaveData.Difficulty, false, loadBackground);
        Board.board.StartBoard();
        instance.LevelGoals.UpdateObjectivesList();

        Board.board.PrepareForFadeIn();
        instance.ShowLevelStart();


        // Only a change of level counts: restarting the same level leaves LevelsInARow alone,
        // while playing 5 and then 6 raises it twice.
        if (Main.main.Player.SaveData.CurrentLevel != LastLevelPlayed)
        {
            LastLevelPlayed = Main.main.Player.SaveData.CurrentLevel;
            LevelsInARow++;
        }
    }

    public void BackToEditor()
    {
        // With the editor running, the game returns to it, fading out first unless the
        // level-completed dialog is showing, in which case it switches at once; otherwise the save
        // advances to the next level and play goes back to the aquarium.
        if (Board.board.Editor != null && BoardEditor.Running)
        {
            btBackToEditor.gameObject.SetActive(false);
            if (!formLevelCompleted.gameObject.activeSelf)
            {
                Board.board.FadeOut();
                instance.HideInterface(true);
                DG.Tweening.DOVirtual.DelayedCall(2f, () =>
                {
                    FinishBackToEditor();
                });
            }
            else
            {
                FinishBackToEditor();
            }
        }
        else
        {
            Main.main.Player.SaveData.NextLevel();
            BackToAquarium();

            // Saved after NextLevel so the new level persists even when the credits scene loads
            // next.
            Main.main.Save();

            //Ending
            if (Main.main.Player.SaveData.UnlockedLevel > 100 && Main.main.Player.SaveData.NeedShowEnd)
            {
                // Past 100 unlocked levels with the ending still due, the credits scene loads and
                // is told to return to the aquarium.
                LoadingScreen.NeedBackTo = "aquarium";
                LoadingScreen.LoadLevel("credits");
            }

        }
    }

    /// <summary>
    /// Turns the editor hierarchy back on, hides its level camera, plays its Show trigger, restarts
    /// it by calling Start directly, then fades the board back in.
    /// </summary>
    private void FinishBackToEditor()
    {
        BoardEditor.instance.transform.parent.gameObject.SetActive(true);
        BoardEditor.instance.CameraLevel.gameObject.SetActive(false);
        BoardEditor.instance.EditorLevelShowHide.SetTrigger("Show");
        BoardEditor.instance.Start();
        FadeIn();
    }

    internal void SkipGoals()
    {
        LevelGoals.SkipAll();
    }

    public void BackToAquarium()
    {
        Dialogs.CloseModals();
        Animator.ResetTrigger("Show");
        HideInterface(true);
        Board.board.FadeOut();
        Main.main.SetBlockedUITickCount(2f);
        // MainModule is a struct handle that writes through to the system; Stop halts emission, so
        // the 2.5x speed makes bubbles already in flight finish sooner.
        var particlesMain = Board.board.CanvasBackground.GetComponentInChildren<ParticleSystem>().main;
        particlesMain.simulationSpeed = 2.5f;
        Board.board.CanvasBackground.GetComponentInChildren<ParticleSystem>().Stop();
        // After the same 2-second wait used for the fade-out, control passes to AquariumUI.
        DOVirtual.DelayedCall(2f, () =>
        {
            AquariumUI.BackToAquarium();
        });
    }

    public void Book()
    {
        Main.main.frameBook.Show(false);
    }

}
