/*
 * Handles the out-of-moves purchase. With 20 or more diamonds it spends 20, closes the dialog,
 * flags extra moves as bought and runs a coroutine that resumes play and adds 5 moves one at a
 * time. Otherwise it cross-fades the price button into a need-more-diamonds notice, then fades
 * back after 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfMoves : MonoBehaviour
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

            // The coroutine is started on Main rather than on this dialog, which is closed right
            // after.
            Main.main.StartCoroutine(Plus5Moves());

            Dialogs.CloseDialog(gameObject, null);

            Board.board.Statistics.BoughtExtraMoves = true;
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

    System.Collections.IEnumerator Plus5Moves()
    {
        yield return new WaitForSeconds(0.5f);

        LevelUI.instance.Playing = true;

        // Five steps, each 0.1 s apart, so the move counter ticks up over about half a second.
        for (int i = 1; i <= 5; i++)
        {
            Board.board.Info.MovementsLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");

            yield return new WaitForSeconds(0.1f);
        }
    }
}
