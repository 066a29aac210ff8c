/*
 * Displays one level goal as an icon with a remaining count. The goal comes from either an editor
 * goal config or a board level item, and the source in use is the one that is not null. Show picks
 * the source and icon and resets progress. Add counts one completion. CheckCompleted refreshes the
 * label, clamps the count and switches to the localized "completed" text once the target is
 * reached.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelGoal : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI labelQtde;
    public Image Completed;

    public EditorBoardGoalConfig Goal;
    public BoardLevelItem GoalLevelItem;

    [Header("Runtime")]
    public int QtdeCompleted;
    /// <summary>
    /// Completions reserved while an animation is still running; Add turns one of them into
    /// QtdeCompleted and never takes this below zero.
    /// </summary>
    public int QtdeCompletedAnimating;

    /// <summary>
    /// Reads Goal only, so Goal must be set; for example, a Qtde of 10 with 3 completed and 2
    /// animating gives 5.
    /// </summary>
    public int QtdeRemaining { get { return Goal.Qtde - QtdeCompleted - QtdeCompletedAnimating; } }

    public void Add()
    {
        // The guard lets an Add with nothing animating still count without driving the counter
        // negative.
        if (QtdeCompletedAnimating > 0)
            QtdeCompletedAnimating--;

        QtdeCompleted++;

        CheckCompleted();
    }

    public void CheckCompleted()
    {
        // A null Goal means Show(BoardLevelItem) was the last Show call, so GoalLevelItem is the
        // source.
        if (Goal != null)
        {
            if (QtdeCompleted >= Goal.Qtde)
            {
                // Clamps overshoot; for example, 12 completions against a target of 10 store 10.
                QtdeCompleted = Goal.Qtde;
                labelQtde.text = LocalizationManager.GetTermTranslation("completed");
                Completed.gameObject.SetActive(true);
            }
            else
            {
                // The label leaves animating items out; for example, a target of 10 with 4 done
                // shows 6.
                labelQtde.text = string.Format("{0}", Goal.Qtde - QtdeCompleted);
            }
        }
        else
        {
            if (QtdeCompleted >= GoalLevelItem.QtdeTotal)
            {
                QtdeCompleted = GoalLevelItem.QtdeTotal;
                labelQtde.text = LocalizationManager.GetTermTranslation("completed");
                Completed.gameObject.SetActive(true);
            }
            else
            {
                labelQtde.text = string.Format("{0}", GoalLevelItem.QtdeTotal - QtdeCompleted);
            }
        }
    }

    public void Show(BoardLevelItem goal)
    {
        // Clearing Goal is what routes CheckCompleted to the level-item branch.
        Goal = null;
        GoalLevelItem = goal;

        QtdeCompleted = 0;
        Completed.gameObject.SetActive(false);

        labelQtde.text = string.Format("{0}", GoalLevelItem.QtdeTotal - QtdeCompleted);

        Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(goal.Item);
    }

    public void Show(EditorBoardGoalConfig goal)
    {
        GoalLevelItem = null;
        Goal = goal;

        QtdeCompleted = 0;
        Completed.gameObject.SetActive(false);

        // TokenN goals read slot N-1 of the board's available tokens, so AvailableTokens needs at
        // least N entries. The other types use fixed atlas sprite names, and a type not listed
        // keeps the previous sprite.
        switch (goal.GoalType)
        {
            case BoardGoalType.GoldenTile:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("golden_tile");
                break;
            case BoardGoalType.Token1:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[0]);
                break;
            case BoardGoalType.Token2:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[1]);
                break;
            case BoardGoalType.Token3:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[2]);
                break;
            case BoardGoalType.Token4:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[3]);
                break;
            case BoardGoalType.Token5:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[4]);
                break;
            case BoardGoalType.Token6:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite(Board.board.Info.AvailableTokens[5]);
                break;
            case BoardGoalType.Box:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("box");
                break;
            case BoardGoalType.Chain:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("chain");
                break;
            case BoardGoalType.Rock:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("rock_01");
                break;
            case BoardGoalType.Earth:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("earth_01");
                break;
            case BoardGoalType.Metal:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("metal_01");
                break;
            case BoardGoalType.Ice:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("ice_01");
                break;
            case BoardGoalType.GoldNugget:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("gold_nugget_big");
                break;
            case BoardGoalType.Grass:
                Image.sprite = Main.main.LevelSpriteAtlas.GetSprite("moss");
                break;
        }

        // QtdeCompletedAnimating is not reset here, so any value left from before is still
        // subtracted.
        labelQtde.text = string.Format("{0}", QtdeRemaining);
    }
}
