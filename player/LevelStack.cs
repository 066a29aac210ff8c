/*
 * Builds the level's objects in code. LevelStack hangs the board camera and LevelUI under the
 * given parent, then fills LevelUI's fields with child objects. It passes the tutorial, power-up
 * bar and results dialog to the helpers further down, and each helper returns what LevelUI keeps.
 * BoardRoot makes the board as a separate root object that links back to that LevelUI. The objects
 * come from the shared Add, Obj, Wire, Dialog, DialogOf, Closer and Notice helpers, so buttons
 * reach their handlers through persistent listeners and dialogs start hidden.
 */
using System.Collections.Generic;
using System.Linq;
using I2.TextAnimation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>The level: its UI stack (the aquarium's and the editor's CameraLevel) and the board.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The level stack under parent: LevelUI with its start animation, goals, tutorial,
        /// power-up bar, hint arrows, dialogs and the board camera. aquarium is null in the editor.
        /// </summary>
        public static LevelUI LevelStack(Component parent, AquariumUI aquarium)
        {
            // The Camera sits on the BoardCamera's own object, under parent. BoardCamera records
            // that object's local position and scale when it wakes, and AcabaZoom returns the
            // camera to them.
            Add<BoardCamera>("BoardCamera", parent).gameObject.AddComponent<Camera>();
            var level = Add<LevelUI>("LevelUI", parent);
            level.AutoStart = true;
            level.AquariumUI = aquarium;
            level.Animator = level.gameObject.AddComponent<Animator>();
            // The "Show" clip ends in the animation event that starts play.
            level.Animator.AddEvent("Show", 2f, "FinishLevelStart");
            // Menu, Options, QuitGame and MainMenu are looked up on LevelUI by name through
            // reflection, so each must be a public method there with no parameters.
            Wire(level, "Menu", "Options", "QuitGame", "MainMenu");
            // Both fields keep the button's GameObject rather than the Button, so code can show or
            // hide it; the editor's return button starts hidden.
            level.btBook = Wire(level, "btBook", level.Book).gameObject;
            level.btBackToEditor = Wire(level, "btBackToEditor", level.BackToEditor).gameObject;
            level.btBackToEditor.SetActive(false);
            // The start text is a TextMeshPro, not a UI label, and a TextAnimation sits on the
            // same object.
            level.LevelStartText = Add<TextMeshPro>("LevelStartText", level, false);
            level.LevelStartText.gameObject.AddComponent<TextAnimation>();
            level.labelNoValidMoves = Add<TextAnimation>("labelNoValidMoves", level, false);
            level.HintArrow = Add<HintArrow>("HintArrow", level, false);
            level.HintArrowPowerUp = Add<Animator>("HintArrowPowerUp", level, false);
            HideClip(level.HintArrowPowerUp);
            level.PanelMovements = Add<RectTransform>("PanelMovements", level);
            level.MovementsLeftLabel = Add<TextMeshProUGUI>("MovementsLeftLabel", level.PanelMovements);
            level.PanelTime = Add<RectTransform>("PanelTime", level);
            level.TimeLeftLabel = Add<TextMeshProUGUI>("TimeLeftLabel", level.PanelTime);
            // The start goal panel starts hidden; the loop below fills its three slots.
            level.LevelStartGoal = Add<CanvasGroup>("LevelStartGoal", level, false);
            level.LevelStartGoals = new List<Image>();
            level.labelLevelStartGoals = new List<TextMeshProUGUI>();
            // Slot1 to Slot3 each add an Image and a label in step, so index 0 of LevelStartGoals
            // and index 0 of labelLevelStartGoals both belong to Slot1, and the two lists keep the
            // same length.
            for (int i = 1; i <= 3; i++)
            {
                var slot = Obj("Slot" + i, level.LevelStartGoal);
                level.LevelStartGoals.Add(Add<Image>("Goal", slot.transform));
                level.labelLevelStartGoals.Add(Add<TextMeshProUGUI>("labelGoal", slot.transform));
            }
            // Both bubble systems start inactive.
            level.WatterBooblesGo = Add<ParticleSystem>("WatterBooblesGo", level, false);
            level.WatterBooblesBack = Add<ParticleSystem>("WatterBooblesBack", level, false);
            level.LevelGoals = Add<LevelGoals>("LevelGoals", level);
            level.LevelTutorial = Tutorial(level);
            PowerUpBar(level);
            level.formLevelCompleted = LevelCompleted(level);

            // For Dialog<Dialog>, the call returns the Dialog component already on the object
            // instead of adding a second one.
            var menu = Dialog<Dialog>("formMenu", level);
            Wire(menu, "RestartLevel", level.RestartLevel);
            // This uses Unity's null test on aquarium: in the editor, where aquarium is null, the
            // menu gets no BackToAquarium button.
            if (aquarium) Wire(menu, "BackToAquarium", level.BackToAquarium);
            level.formMenu = menu;
            // Closer runs last on this menu, so its Close button stays the EscapeButton; a later
            // DialogOf on the menu would clear it.
            Closer(menu);
            var moves = Dialog<formOutOfMoves>("formOutOfMoves", level);
            // NeedMoreDiamonds is a hidden CanvasGroup, and Notice adds a TextMeshProUGUI beside
            // it to carry the translated text.
            moves.NeedMoreDiamonds = Notice<CanvasGroup>("NeedMoreDiamonds", moves, "needmorediamonds");
            // Buy becomes the OkButton and RestartLevel the EscapeButton; formOutOfTime below is
            // set up the same way.
            level.formNoMovesLeft = DialogOf(moves, Wire(moves, "Buy", moves.Buy), Wire(moves, "RestartLevel", level.RestartLevel));
            var time = Dialog<formOutOfTime>("formOutOfTime", level);
            time.NeedMoreDiamonds = Notice<CanvasGroup>("NeedMoreDiamonds", time, "needmorediamonds");
            level.formTimeOver = DialogOf(time, Wire(time, "Buy", time.Buy), Wire(time, "RestartLevel", level.RestartLevel));
            level.formBuyPowerUp = Dialog<formBuyPowerUp>("formBuyPowerUp", level);
            // Buy, Buy3 and Buy6 are looked up on formBuyPowerUp by name. The three notices below
            // are plain labels that stay hidden until shown.
            Wire(level.formBuyPowerUp, "Buy", "Buy3", "Buy6");
            level.formBuyPowerUp.NeedMoreCoins = Notice<TextMeshProUGUI>("NeedMoreCoins", level.formBuyPowerUp, "needmorediamonds");
            level.formBuyPowerUp.NeedMoreCoins3 = Notice<TextMeshProUGUI>("NeedMoreCoins3", level.formBuyPowerUp, "needmorediamonds");
            level.formBuyPowerUp.NeedMoreCoins6 = Notice<TextMeshProUGUI>("NeedMoreCoins6", level.formBuyPowerUp, "needmorediamonds");
            Closer(level.formBuyPowerUp);
            // Shown only by code that nothing calls: it stays hidden, or the level never completes.
            level.formPowerUpUnlocked = Dialog<formPowerUpUnlocked>("formPowerUpUnlocked", level);
            // The arrow gets an Image on its own object, so it has a graphic to draw.
            level.formPowerUpUnlocked.Arrow = Add<ArrowHelp>("Arrow", level.formPowerUpUnlocked);
            level.formPowerUpUnlocked.Arrow.gameObject.AddComponent<Image>();
            return level;
        }

        /// <summary>The board, a root object; its editor is set by the editor scene.</summary>
        public static Board BoardRoot(LevelUI level)
        {
            // With no parent, the board is a root object apart from the level stack. It reaches
            // the UI through LevelUI and starts with empty info, configuration, level items and
            // goal list.
            var board = Add<Board>("Board");
            board.LevelUI = level;
            board.Info = new BoardInfo();
            board.Configuration = new BoardConfiguration();
            board.GoalsLevelItems = new BoardLevelItems();
            board.Goals = new List<EditorBoardGoalConfig>();
            return board;
        }

        /// <summary>The tutorial: the help bubble with its arrow and yes/no answers, and the bonus power-up bubble.</summary>
        static LevelTutorial Tutorial(LevelUI level)
        {
            // Both bubbles are hidden at start because HelpBubble builds them with Dialog<T>.
            var tutorial = Add<LevelTutorial>("LevelTutorial", level);
            var help = HelpBubble("formHelp", tutorial);
            help.ArrowHelp = Arrow("ArrowHelp", help);
            // The DisableTutorial and KeepTutorial buttons sit under btYesNo, so showing or hiding
            // that one object shows or hides both answers.
            help.btYesNo = Add<RectTransform>("btYesNo", help);
            Wire(help.btYesNo, "DisableTutorial", help.DisableTutorial);
            Wire(help.btYesNo, "KeepTutorial", help.KeepTutorial);
            tutorial.formHelp = help;
            var bonus = HelpBubble("formHelpBonusPowerup", tutorial);
            bonus.labelHelp = Add<TextMeshProUGUI>("labelHelp", bonus);
            // The bonus text is read once, here, with the translation current when the scene is
            // built.
            bonus.labelHelp.text = I2.Loc.LocalizationManager.GetTranslation("help_bonus_powerup");
            // The bubble's Dialog is on the same object as its formHelp, so GetComponent finds it.
            tutorial.formHelpBonusPowerup = bonus.GetComponent<Dialog>();
            return tutorial;
        }

        /// <summary>A help bubble: a dialog that a click on it closes.</summary>
        static formHelp HelpBubble(string name, Component parent)
        {
            var help = Dialog<formHelp>(name, parent);
            // The Button sits on the dialog's own object, so a click anywhere on the bubble calls
            // CloseHelp.
            help.gameObject.AddComponent<Button>().onClick.AddPersistentListener(help.CloseHelp);
            return help;
        }

        /// <summary>The power-up bar: Wand, Hammer, Whirlpool and Trident, in the order their tutorials unlock them.</summary>
        static void PowerUpBar(LevelUI level)
        {
            var bar = Add<LevelPowerUpBar>("LevelPowerUpBar", level);
            bar.Help = Add<CanvasGroup>("Help", bar, false);
            // The tuple order sets the order of LevelPowerUpList, which matches the slot order of
            // LevelPowerUps. Each object is named after its enum value, for example Wand.
            foreach (var (power, sprite) in new[] { (LevelPowerUps.Wand, "powerup_wand"), (LevelPowerUps.Hammer, "powerup_hammer"),
                (LevelPowerUps.Whirlpool, "powerup_whirlpool"), (LevelPowerUps.Trident, "powerup_trident") })
            {
                var powerUp = Add<LevelPowerUp>(power.ToString(), bar);
                powerUp.PowerUp = power;
                // A 1-pixel blank sprite named after the art, for example powerup_wand.
                powerUp.Sprite = BlankSprite(sprite);
                // The Inspector prices in diamonds, 10, 25 and 45, are the same for all four
                // power-ups.
                powerUp.DiamondPrice = 10;
                powerUp.DiamondPrice3 = 25;
                powerUp.DiamondPrice6 = 45;
                // The count label sits inside a Badge CanvasGroup under the slot.
                powerUp.labelQtde = Add<TextMeshProUGUI>("labelQtde", Add<CanvasGroup>("Badge", powerUp));
                powerUp.btBuyMore = Wire(powerUp, "btBuyMore", powerUp.BuyMore).GetComponent<RectTransform>();
                bar.LevelPowerUpList.Add(powerUp);
            }
        }

        /// <summary>The results: the remaining moves and time each in a row, goal slots, and Continue.</summary>
        static formLevelCompleted LevelCompleted(LevelUI level)
        {
            var done = Dialog<formLevelCompleted>("formLevelCompleted", level);
            // Continue calls the level's BackToEditor. It also gets a CanvasGroup and becomes the
            // dialog's OkButton, and the dialog gets no EscapeButton.
            var next = Wire(done, "btContinue", level.BackToEditor);
            next.gameObject.AddComponent<CanvasGroup>();
            done.btContinue = next.gameObject;
            done.lbRemainingMovements = Add<TextMeshProUGUI>("lbRemainingMovements", Obj("RowMovements", done).transform);
            done.lbRemainingTime = Add<TextMeshProUGUI>("lbRemainingTime", Obj("RowTime", done).transform);
            // Range(1, 4) yields 1 to 4, so Goals holds four slots named Goal1 to Goal4, in that
            // order.
            done.Goals = Enumerable.Range(1, 4).Select(i => Add<GoalCompleted>("Goal" + i, done)).ToArray();
            DialogOf(done, next);
            return done;
        }
    }
}
