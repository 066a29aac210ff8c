/*
 * Keeps an ordered list of open modal dialogs and animates each one in or out with DOTween,
 * according to its ShowEffect. ShowDialog adds the dialog to Modals, activates it, plays a sound
 * and tweens it in after an optional delay, then fades in its dark overlays. On completion it
 * selects FocusOnShow and runs AfterShow and the caller's onShow. CloseDialog removes the dialog
 * from the list and tweens it out, leaving the end to the dialog's FinishHide. CloseModal closes
 * the oldest entry, while CloseModals deactivates every entry at once without animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]

public static class Dialogs
{
    /// <summary>
    /// Dialogs are kept in the order they were shown, so index 0 is the one opened first.
    /// </summary>
    public static List<Dialog> Modals = new List<Dialog>();
    /// <summary>
    /// Counts list entries, not active objects, so an entry counts until it is removed from the
    /// list.
    /// </summary>
    public static bool IsThereAnyVisible { get { return Modals.Count > 0; } }

    public static void ShowDialog(GameObject _dialog, float Delay = 0, Action onShow = null)
    {
        ShowDialog(_dialog.GetComponent<Dialog>(), Delay, onShow);
    }

    public static void ShowDialog(RectTransform _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(Dialog _dialog, float Delay = 0, Action onShow = null)
    {
        // The callbacks are reset even when the dialog is already listed. In that case nothing
        // below runs and the current show is not restarted.
        _dialog.OnShow = onShow;
        _dialog.OnHide = null;

        if (!Modals.Contains(_dialog))
        {
            Modals.Add(_dialog);

            // Completes a close still running first: its end hides the dialog and puts it back in
            // place, so it can neither hide the dialog again nor leave the show a wrong target.
            _dialog.transform.DOKill(true);
            _dialog.gameObject.SetActive(true);
            MasterAudio.PlaySound("sfx_frame_show", 1, null, Delay);

            switch (_dialog.ShowEffect)
            {
                case ShowDialogEffect.Fade:
                    {
                        _dialog.GetComponent<CanvasGroup>().alpha = 0f;
                        _dialog.GetComponent<CanvasGroup>().DOFade(1f, 0.5f).SetDelay(Delay);
                        _dialog.transform.localScale = Vector3.one * 0.9f;
                        _dialog.FocusOnShow?.Select();

                        _dialog.transform.DOScale(Vector3.one, 0.5f).SetDelay(Delay).SetEase(Ease.OutBounce).OnComplete(() =>
                        {
                            _dialog.AfterShow?.Invoke();
                            _dialog.FocusOnShow?.Select();
                            onShow?.Invoke();
                        });

                        _dialog.ShowEffect = ShowDialogEffect.Fade; 
                    }
                    break;
                case ShowDialogEffect.Move:
                    {
                        _dialog.ShowEffect = ShowDialogEffect.Move;

                        // Records the resting position, moves the dialog 1000 units down, and
                        // tweens it back so that it rises into place.
                        var target = _dialog.transform.position;
                        _dialog.transform.Translate(0, -1000, 0);

                        _dialog.transform.DOMove(target, .5f).SetDelay(Delay).
                            SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            _dialog.AfterShow?.Invoke();
                            _dialog.FocusOnShow?.Select();
                            onShow?.Invoke();
                        });
                    }
                    break; 
            }

            if (_dialog.Black)
            {
                // The tween reads its start colour when it begins, after 0.5 s plus the delay. By
                // then the next line has set alpha to 0, so the overlay fades from clear to
                // BlackAlpha once the panel has arrived.
                DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0);
            }

            if (_dialog.Black2)
            {
                DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0);
            }

            // 0.7 s is the 0.5 s show tween plus the 0.2 s overlay fade, both shifted by the
            // delay.
            Main.main.SetBlockedUITickCount(0.7f + Delay);
        }
    }

    public static void CloseDialog(GameObject _dialog, Action onHide = null)
    {
        CloseDialog(_dialog.GetComponent<Dialog>(), onHide);
    }

    public static void CloseDialog(Dialog _dialog, Action onHide = null)
    {
        // The steps below run whether or not the dialog is in Modals, so an unlisted dialog is
        // still animated out.
        _dialog.OnHide = onHide;

        if (Modals.Contains(_dialog))
        {
            Modals.Remove(_dialog);
        }

        MasterAudio.PlaySound("sfx_frame_show");

        switch (_dialog.ShowEffect)
        {
            case ShowDialogEffect.Fade:
                {
                    DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0, 0.2f);
                    // Shrinks the dialog to zero scale, and FinishHide runs when that scale tween
                    // completes.
                    _dialog.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(_dialog.FinishHide);
                }
                break;
            // Move and any other effect slide to world Y of -1000. The slide starts after the 0.2
            // s overlay fade has finished.
            default:
                {
                    DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0, 0.2f);
                    _dialog.transform.DOMoveY(-1000, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(_dialog.FinishHide);
                }
                break;
        }

        Main.main.SetBlockedUITickCount(0.5f);
    }

    internal static void CloseModals()
    {
        foreach (var d in Modals)
        {
            // Unity's implicit bool check skips entries whose objects have been destroyed.
            if (d)
            {
                d.gameObject.SetActive(false);
            }
        }
        Modals.Clear();
    }

    internal static void CloseModal()
    {
        if (Modals.Count > 0)
        {
            if (Modals[0] != null)
            {
                // Closes only the dialog opened first; CloseDialog takes it out of the list.
                CloseDialog(Modals[0]);
            }
            else
            {
                // A destroyed entry is simply dropped, so one call may clear a stale entry instead
                // of closing a dialog.
                Modals.RemoveAt(0);
            }
        }
    }
}
