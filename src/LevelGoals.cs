/*
 * Builds and tracks a level's goal list, up to three goals in all. UpdateObjectivesList rebuilds
 * everything: it clears the goal children and the start-screen slots, then adds level-item goals,
 * gold nugget goals, golden tile goals and the remaining board goals, in that order. Each added
 * goal gets its own LevelGoal child and fills the matching LevelUI start slot. totalGoals is
 * shared between the two adding methods as both the slot index and the cap. Later calls find goals
 * in Goals by goal type, token name or item sprite name, and then update them or spawn effects on
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using System;
using UnityEngine.UI;

public class LevelGoals : MonoBehaviour
{
    /// <summary>
    /// Rebuilt from scratch by UpdateObjectivesList. It holds item goals first, then board goals,
    /// in the same order as the LevelStartGoals slots.
    /// </summary>
    public List<LevelGoal> Goals;

    /// <summary>
    /// Next free LevelStartGoals slot and running goal count. Both adding methods stop at 3, so the
    /// slot arrays need at least three entries.
    /// </summary>
    public int totalGoals = 0;

    /// <summary>
    /// Goals count as done when their Completed object is active. An empty list returns true.
    /// </summary>
    public bool AllCompleted()
    {
        // verificar se todos os goals da fase foram atingidos
        return !Goals.Exists(g => !g.Completed.gameObject.activeSelf);
    }
    internal void UpdateObjectivesList()
    {
        // Goals is replaced before any goal is added, so entries from a previous level never carry
        // over.
        Goals = new List<LevelGoal>();
        // nao é o ideal mas por enquanto funciona
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        foreach (Image image in LevelUI.instance.LevelStartGoals)
        {
            image.transform.parent.gameObject.SetActive(false);
        }
        // Must be reset here, because every goal added below indexes the start slots with it.
        totalGoals = 0;
        //ativar os goals de itens da fase
        foreach (BoardLevelItem levelItem in Board.board.GoalsLevelItems.Items)
        {
            // Item goals are added before any board objective, and like them at most three, one a
            // LevelStartGoals slot.
            if (levelItem.QtdeTotal > 0 && totalGoals < 3)
            {
                LevelGoal itemGoal = ((GameObject)Instantiate(Resources.Load("Prefabs/Level/LevelGoal"), transform)).GetComponent<LevelGoal>();
                itemGoal.Show(levelItem);
                Goals.Add(itemGoal);

                LevelUI.instance.LevelStartGoals[totalGoals].transform.parent.gameObject.SetActive(true);
                LevelUI.instance.LevelStartGoals[totalGoals].sprite = itemGoal.Image.sprite;
                LevelUI.instance.LevelStartGoals[totalGoals].SetNativeSize();
                LevelUI.instance.LevelStartGoals[totalGoals].preserveAspect = true;
                LevelUI.instance.LevelStartGoals[totalGoals].useSpriteMesh = true;
                RectTransform rect = LevelUI.instance.LevelStartGoals[totalGoals].GetComponent<RectTransform>();
                // Each axis is clamped to 65 separately after SetNativeSize. For example, a 100x40
                // native size becomes 65x40.
                if (rect.sizeDelta.x > 65)
                {
                    rect.sizeDelta = new Vector2(65, rect.sizeDelta.y);
                }
                if (rect.sizeDelta.y > 65)
                {
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, 65);
                }
                LevelUI.instance.labelLevelStartGoals[totalGoals].text = $"{levelItem.QtdeTotal}";
                totalGoals++;
            }
        }

        // ETAPA 1: Adicionar objetivos especiais primeiro
        // Adicionar Golden Nugget se existir
        foreach (var goal in Board.board.Goals.Where(g => g.GoalType == BoardGoalType.GoldNugget))
        {
            AddGoalIfNotAlreadyExists(goal);
        }

        // Adicionar Golden Tile se existir
        foreach (var goal in Board.board.Goals.Where(g => g.GoalType == BoardGoalType.GoldenTile))
        {
            AddGoalIfNotAlreadyExists(goal);
        }

        // ETAPA 2: Adicionar objetivos de token e outros objetivos normais
        foreach (var goal in Board.board.Goals.Where(g =>
            g.GoalType != BoardGoalType.GoldNugget &&
            g.GoalType != BoardGoalType.GoldenTile))
        {
            AddGoalIfNotAlreadyExists(goal);
        }
    }
    // Metodo auxiliar para adicionar um objetivo com quantidade, enquanto houver espaco (maximo de 3)
    public void AddGoalIfNotAlreadyExists(EditorBoardGoalConfig goal)
    {
        // Verificar se a quantidade for maior que zero e se ainda ha espaco
        if (goal.Qtde > 0 && totalGoals < 3)
        {
            LevelGoal goalObj = ((GameObject)Instantiate(Resources.Load("Prefabs/Level/LevelGoal"), transform)).GetComponent<LevelGoal>();
            goalObj.Show(goal);
            Goals.Add(goalObj);

            LevelUI.instance.LevelStartGoals[totalGoals].transform.parent.gameObject.SetActive(true);
            LevelUI.instance.LevelStartGoals[totalGoals].sprite = goalObj.Image.sprite;
            LevelUI.instance.LevelStartGoals[totalGoals].SetNativeSize();
            LevelUI.instance.LevelStartGoals[totalGoals].preserveAspect = true;
            LevelUI.instance.LevelStartGoals[totalGoals].useSpriteMesh = true;
            RectTransform rect = LevelUI.instance.LevelStartGoals[totalGoals].GetComponent<RectTransform>();
            if (rect.sizeDelta.x > 65)
            {
                rect.sizeDelta = new Vector2(65, rect.sizeDelta.y);
            }
            if (rect.sizeDelta.y > 65)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, 65);
            }
            LevelUI.instance.labelLevelStartGoals[totalGoals].text = $"{goal.Qtde}";
            totalGoals++;

            // Se for um Golden Tile, guardar referência para uso futuro
            if (goal.GoalType == BoardGoalType.GoldenTile)
            {
                // Only set when the golden tile goal actually got a slot. If the cap was already
                // reached, GoldenTileGoal keeps whatever value it had before.
                Board.board.GoldenTileGoal = goalObj;
            }
        }
    }


    /// <summary>
    /// Returns the first goal of that type. Entries whose Goal is null, such as item goals, never
    /// match.
    /// </summary>
    public LevelGoal GetGoal(BoardGoalType goalType)
    {
        foreach (var item in Goals)
        {
            if (item.Goal?.GoalType == goalType)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Adds one to the goal, then handles goal types with extra rules.
    /// </summary>
    internal void CollectGoal(BoardGoalType goalType)
    {
        LevelGoal levelGoal = GetGoal(goalType);
        if (levelGoal)
        {
            levelGoal.Add();
        }

        // pegando a quantidade de ouros no tabuleiro
        switch (goalType)
        {
            case BoardGoalType.GoldNugget:
                {
                    // Counts board tabs whose token is an EarthGoldNugget.
                    int qtdeTokenGold = Board.board.Tabs.Cast<BoardTab>().
                        Where(tab => tab.Token != null && tab.Token.Info.TipoToken == TipoToken.EarthGoldNugget)
                        .Count();
                    // Keeps calling Add while QtdeRemaining is above the nugget count on the
                    // board, so the remaining count can't exceed the nuggets still present.
                    while (levelGoal && levelGoal.QtdeRemaining > qtdeTokenGold)
                    {
                        levelGoal.Add();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Maps the token's name to its position in AvailableTokens, checking only the first six
    /// entries. Later positions override earlier ones, so with [A, B, A] a token named A maps to
    /// Token3.
    /// </summary>
    internal void CheckTokenObjective(Token token)
    {
        BoardGoalType goalType = BoardGoalType.EmptyGoal;
        if (Board.board.Info.AvailableTokens.Count >= 1 && Board.board.Info.AvailableTokens[0] == token.tokenname)
        {
            goalType = BoardGoalType.Token1;
        }
        if (Board.board.Info.AvailableTokens.Count >= 2 && Board.board.Info.AvailableTokens[1] == token.tokenname)
        {
            goalType = BoardGoalType.Token2;
        }
        if (Board.board.Info.AvailableTokens.Count >= 3 && Board.board.Info.AvailableTokens[2] == token.tokenname)
        {
            goalType = BoardGoalType.Token3;
        }
        if (Board.board.Info.AvailableTokens.Count >= 4 && Board.board.Info.AvailableTokens[3] == token.tokenname)
        {
            goalType = BoardGoalType.Token4;
        }
        if (Board.board.Info.AvailableTokens.Count >= 5 && Board.board.Info.AvailableTokens[4] == token.tokenname)
        {
            goalType = BoardGoalType.Token5;
        }
        if (Board.board.Info.AvailableTokens.Count >= 6 && Board.board.Info.AvailableTokens[5] == token.tokenname)
        {
            goalType = BoardGoalType.Token6;
        }
        if (goalType != BoardGoalType.EmptyGoal)
        {
            foreach (var goal in Goals)
            {
                if (goal.Goal?.GoalType == goalType)
                {
                    // Spawns the effect only on the first goal of that type. Tokens that match no
                    // goal do nothing.
                    ObjectiveSpriteEffect.Spawn(token.Anexasdoem, goal);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Marks every board goal as fully collected and rechecks its completion. Entries that are null
    /// or have a null Goal are left untouched.
    /// </summary>
    internal void SkipAll()
    {
        foreach (var item in Goals)
        {
            if (item != null && item.Goal != null)
            {
                item.QtdeCompleted = item.Goal.Qtde;
                item.CheckCompleted();
            }
        }
    }

    /// <summary>
    /// Finds a level-item goal by comparing its Item with the token's sprite name. Only the first
    /// match gets the found effect.
    /// </summary>
    internal void CollectLevelItem(Token token)
    {
        foreach (var item in Goals)
        {
            if (item.GoalLevelItem != null && item.GoalLevelItem.Item == token.ItemSprite.sprite.name)
            {
                LevelItemFound.Spawn(token, item);
                return;
            }
        }
    }
}
