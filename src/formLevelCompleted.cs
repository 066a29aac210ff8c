/*
 * Level-complete results panel. OnEnable hides the goal slots, zeroes the labels and starts a
 * coroutine that marks the level completed, keeps the best movement and time counts, saves, then
 * counts each figure up from zero in turn: time, movements, remaining moves in Challenge or
 * remaining time in Timed, and gold. It then pops one GoalCompleted per level goal and fades in
 * the Continue button. Waits and count speeds are all scaled by Turbo, which any key raises from
 * 1.4 to 5.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formLevelCompleted : MonoBehaviour
{
    [Header("Config")]
    public GameObject btContinue;
    public TextMeshProUGUI lbMovements;
    public TextMeshProUGUI lbRemainingMovements;
    public TextMeshProUGUI lbRemainingTime;
    public TextMeshProUGUI lbTime;
    public TextMeshProUGUI lbLevelGold;

    [Header("Runtime")]
    public GoalCompleted[] Goals;
    public int CurrentLevel;
    /// <summary>
    /// Waits divide by it and each count-up advances by deltaTime times it, so at 1.4 one count
    /// takes about 0.71 s and at 5 about 0.2 s.
    /// </summary>
    public float Turbo = 1.4f;
    private void OnEnable()
    {
        foreach (GoalCompleted item in Goals) item.gameObject.SetActive(false);
        Turbo = 1.4f;

        CurrentLevel = Main.main.Player.SaveData.CurrentLevel;

        StartCoroutine("DoTheMagic");
        lbRemainingMovements.text = "0";
        lbRemainingTime.text = "00:00";
        lbMovements.text = "0";
        lbTime.text = "0:00";
        lbLevelGold.text = "0 <sprite=0>";
        lbMovements.gameObject.SetActive(true);
        lbTime.gameObject.SetActive(true);
    }

    public IEnumerator DoTheMagic()
    {
        // The coroutine runs up to here inside StartCoroutine, so this one-frame wait lets
        // OnEnable finish resetting the labels before any result work starts.
        yield return null;

        MasterAudio.PlaySound("sfx-frame-show");
    

        LevelInfo levelInfo = Main.main.Player.LevelInfo(CurrentLevel);
        LevelUI.instance.NeedResetGold = false;
        levelInfo.Completed = true;

        // Zero or less means no stored result yet; otherwise only a lower count replaces it, e.g.
        // stored 30 and now 25 gives 25, stored 20 and now 25 keeps 20.
        if (levelInfo.Movements <= 0 ||
            levelInfo.Movements > Board.board.Statistics.MovementsOnLevelCompleted)
            levelInfo.Movements = Board.board.Statistics.MovementsOnLevelCompleted;

        // Same best-result rule for the completion time.
        if (levelInfo.Time <= 0 ||
            levelInfo.Time > Board.board.Statistics.TimeOnLevelCompleted)
            levelInfo.Time = Board.board.Statistics.TimeOnLevelCompleted;

        // The remaining-moves box shows only in Challenge and the remaining-time box only in
        // Timed; Relaxed shows neither.
        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);
        lbRemainingTime.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmTimed);

        // Continue stays invisible and unclickable until every count and the goals have been
        // started.
        btContinue.GetComponent<CanvasGroup>().alpha = 0;
        btContinue.GetComponent<Button>().interactable = false;

        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);

        // Saving happens before any animation, so the result is stored even if the panel is
        // deactivated mid-count, which stops the coroutine.
        Main.main.Save();
        yield return new WaitForSeconds(2f / Turbo);

        float tempotrasnscorrido = 0;
        while (tempotrasnscorrido < 1)
        {
            // Progress runs from 0 to 1 at Turbo per second; the clamp makes the last frame land
            // exactly on 1 so the loop ends.
            tempotrasnscorrido = Mathf.Clamp(tempotrasnscorrido + Time.deltaTime * Turbo, 0, 1);
            // The shown time is the play time scaled by progress, e.g. 125 s at 0.5 gives 62.5 s,
            // printed as 1:02.
            TimeSpan t = TimeSpan.FromSeconds(Board.board.Statistics.TimePlayingAfterFirstMove * tempotrasnscorrido);
            lbTime.text = string.Format("{0}:{1:D2}", t.Minutes, t.Seconds);

            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        yield return new WaitForSeconds(0.3f / Turbo);
        float xisvalue = 0;
        while (xisvalue < 1)
        {
            xisvalue = Mathf.Clamp(xisvalue
                                         + Time.deltaTime * Turbo, 0, 1);
            // Partial values are rounded while counting, and the last frame prints the exact
            // total.
            lbMovements.text = (xisvalue < 1 ? Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * xisvalue).ToString() : Board.board.Statistics.MovementsOnLevelCompleted.ToString());
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge)
        {
            xisvalue = 0;
            while (xisvalue < 1)
            {
                xisvalue = Mathf.Clamp(xisvalue
                                             + Time.deltaTime * Turbo, 0, 1);
                lbRemainingMovements.text = (xisvalue < 1 ? Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * xisvalue).ToString() : Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString());
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            xisvalue = 0;
            while (xisvalue < 1)
            {
                xisvalue = Mathf.Clamp(xisvalue
                                             + Time.deltaTime * Turbo, 0, 1);
                // Partial remaining time is cast to int before formatting; the last frame passes
                // the exact value.
                lbRemainingTime.text = (xisvalue < 1 ? GameUtils.SecondsToTimeTextWithOutLabels((int)(Board.board.Statistics.TimeLeftOnLevelCompleted * xisvalue)) : GameUtils.SecondsToTimeTextWithOutLabels(Board.board.Statistics.TimeLeftOnLevelCompleted));
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }
        }

        float xislevelgold = 0;
        while (xislevelgold < 1)
        {
            xislevelgold = Mathf.Clamp(xislevelgold
                                         + Time.deltaTime * Turbo, 0, 1);
            // The int cast truncates partial values, e.g. 45 coins at progress 0.5 shows 22.
            lbLevelGold.text = string.Format("{0} <sprite=0>", (xislevelgold < 1 ? (int)(Board.board.Statistics.Coins * xislevelgold) : Board.board.Statistics.Coins));
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        // ShowGoal leaves Delay unchanged, so every goal pops in together, 0.5 / Turbo seconds
        // after this point.
        float Delay = 0.5f / Turbo;
        int goalIndex = 0;
        // Goal slots are filled in order, so Goals needs at least as many entries as the level has
        // goals.
        foreach (var item in LevelUI.instance.LevelGoals.Goals)
            ShowGoal(item, ref goalIndex, ref Delay);

        btContinue.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        btContinue.GetComponent<Button>().interactable = true;

        MasterAudio.PlaySound("sfx-levelcompleted-goals");
        yield return new WaitForSeconds(Delay + 1.5f / Turbo);
    }

    void ShowGoal(LevelGoal goal, ref int goalIndex, ref float Delay)
    {
        Goals[goalIndex].Show(goal.Image.sprite, Delay, goal.QtdeCompleted);
        goalIndex++;
    }

    private void Update()
    {
        // Waits already begun keep their length; only later waits and count steps use the faster
        // rate, and OnEnable sets it back to 1.4.
        if (Input.anyKey) Turbo = 5;
    }
}
