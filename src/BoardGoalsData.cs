/*
 * Editor widgets for level goals. Each EditorBoardGoal holds one goal config, recomputes its Max
 * from the board's totals or its token list, and hides itself when Max is zero. EditorBoardGoals
 * collects the child widgets on Awake, refreshes all of them every frame, swaps in loaded config
 * objects after a level load, and returns the configs as a list for saving. Update keeps calling
 * UpdateGoalList on hidden widgets too, so a goal reappears as soon as its board total becomes
 * positive.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EditorBoardGoalConfig
{
    public BoardGoalType GoalType;
    public int Qtde;
    public int Max;
}

public class EditorBoardGoal : MonoBehaviour
{
    public Image GoalImage;
    public TextMeshProUGUI labelQtde;

    [Header("Config")]
    public EditorBoardGoalConfig Config;

    /// <summary>
    /// Order matters: Max starts as Qtde so goal types without a case never force a clamp, the
    /// switch then replaces Max, and only afterwards is Qtde cut down to Max. The label is written
    /// first, so it shows Qtde as it was before this call's clamp.
    /// </summary>
    public void UpdateGoalList()
    {
        labelQtde.text = string.Format("x {0}", Config.Qtde);
        Config.Max = Config.Qtde;
        switch (Config.GoalType)
        {
            case BoardGoalType.Box:
                Config.Max = Board.board.Info.TotalBox;
                break;
            case BoardGoalType.Chain:
                Config.Max = Board.board.Info.TotalChain;
                break;
            case BoardGoalType.Rock:
                Config.Max = Board.board.Info.TotalRock;
                break;
            case BoardGoalType.Earth:
                Config.Max = Board.board.Info.TotalEarth;
                break;
            case BoardGoalType.Metal:
                Config.Max = Board.board.Info.TotalMetal;
                break;
            case BoardGoalType.Ice:
                Config.Max = Board.board.Info.TotalIce;
                break;
            case BoardGoalType.GoldNugget:
                // Gold nugget goals count both earth nuggets and big rocks, and the target is
                // pinned to the full count; e.g. 3 nuggets and 2 big rocks give Max 5 and Qtde 5.
                Config.Max = Board.board.Info.TotalEarthGoldNugget + Board.board.Info.TotalBigRock;
                Config.Qtde = Config.Max;
                break;
            case BoardGoalType.GoldenTile:
                Config.Max = Board.board.Info.TotalGold;
                Config.Qtde = Config.Max;
                break;
            case BoardGoalType.Grass:
                Config.Max = Board.board.Info.TotalMoss;
                break;
            case BoardGoalType.Token1:
                // Token goals have no board total. Max is a large fixed ceiling when the level
                // offers at least that many tokens (here one); otherwise it is 0, which hides the
                // widget. The icon is taken from the level atlas by the token entry.
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 1) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[0]);
                }
                break;
            case BoardGoalType.Token2:
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 2) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[1]);
                }
                break;
            case BoardGoalType.Token3:
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 3) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[2]);
                }
                break;
            case BoardGoalType.Token4:
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 4) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[3]);
                }
                break;
            case BoardGoalType.Token5:
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 5) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[4]);
                }
                break;
            case BoardGoalType.Token6:
                Config.Max = (Board.board.Info.AvailableTokens.Count >= 6) ? 99999 : 0;
                if (Config.Max > 0)
                {
                    GoalImage.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[5]);
                }
                break;
        }
        // Example: Qtde 12 with a board TotalIce of 8 leaves Qtde at 8; with TotalIce 0 both
        // become 0 and the widget hides.
        if (Config.Qtde > Config.Max) Config.Qtde = Config.Max;
        gameObject.SetActive(Config.Max > 0);
    }

    public void Plus()
    {
        // Left Alt wins over Left Shift, so the step is 100, 10 or 1. There is no upper bound
        // here; the next per-frame UpdateGoalList brings Qtde down to Max.
        Config.Qtde += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void Minus()
    {
        // Clamped at zero: Qtde 5 minus 100 with Alt held ends at 0.
        Config.Qtde -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Config.Qtde < 0) Config.Qtde = 0;
    }
}

public class EditorBoardGoals : MonoBehaviour
{
    /// <summary>
    /// Set to the last instance to awake; the save code reads the goal list through it.
    /// </summary>
    public static EditorBoardGoals instance;
    [Header("Runtime")]
    public List<EditorBoardGoal> BoardGoals = new List<EditorBoardGoal>();

    void Awake()
    {
        instance = this;
        BoardGoals.Clear();
        // The widget list is fixed at Awake and holds only children that are active at that
        // moment.
        BoardGoals.AddRange(GetComponentsInChildren<EditorBoardGoal>());
    }

    /// <summary>
    /// Each widget gets the loaded config object of its type, so later edits change
    /// Board.board.Goals directly. Types missing from the loaded goals get a new config with no
    /// count.
    /// </summary>
    public void UpdateGoalsAfterLoading()
    {
        for (int i = 0; i < BoardGoals.Count; i++)
        {
            var bg = BoardGoals[i];
            var goalConfig = Board.board.Goals.FirstOrDefault(g => g.GoalType == bg.Config.GoalType);
            BoardGoals[i].Config = goalConfig ?? new EditorBoardGoalConfig { GoalType = bg.Config.GoalType };
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on every widget, hidden or not, so Max follows board edits live.
        foreach (var bg in BoardGoals)
        {
            bg.UpdateGoalList();
            bg.gameObject.SetActive(bg.Config.Max > 0);
        }
    }

    /// <summary>
    /// Returns the widgets' own config objects in child order, so the saved list shares them with
    /// the editor.
    /// </summary>
    public List<EditorBoardGoalConfig> Goals()
    {
        var result = new List<EditorBoardGoalConfig>();
        foreach (var goal in BoardGoals)
        {
            result.Add(goal.Config);
        }
        return result;
    }
}
