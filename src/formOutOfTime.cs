/*
 * Handles the out-of-time purchase in the same way as the out-of-moves one. Twenty diamonds buy 30
 * seconds, added one at a time after a half-second wait, and play resumes. It also flags extra
 * time as bought and sets the board's last-movement tick count to -1. Without enough diamonds, the
 * price button fades out for a need-more-diamonds notice that fades back after 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfTime : MonoBehaviour
{
    public CanvasGroup NeedMoreDiamonds;
    public CanvasGroup btBuyPrice;

    public void Buy()
    {
        if (Main.main.Player.SaveData.Diamonds >= 20)
        {
            Main.main.Player.SaveData.Diamonds -= 20;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");

            Main.main.StartCoroutine(Plus30Seconds());

            Dialogs.CloseDialog(gameObject, null);

            Board.board.Statistics.BoughtExtraTime = true;
            Board.board.LastMovementTickCount = -1f;
        }
        else
        {
            NeedMoreDiamonds.gameObject.SetActive(true);
            NeedMoreDiamonds.alpha = 0;

            btBuyPrice.DOFade(0, 0.5f);
            NeedMoreDiamonds.DOFade(1, 0.5f);

            NeedMoreDiamonds.DOFade(0, 0.5f).SetDelay(2);
            btBuyPrice.DOFade(1, 0.5f).SetDelay(2);
        }
    }

    System.Collections.IEnumerator Plus30Seconds()
    {
        yield return new WaitForSeconds(0.5f);

        LevelUI.instance.Playing = true;

        // Thirty steps, each 0.025 s apart, take about 0.75 s, and each one adds a second to
        // TimeLimit.
        for (int i = 1; i <= 30; i++)
        {
            Board.board.Info.TimeLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");

            yield return new WaitForSeconds(0.025f);
        }
    }
}
