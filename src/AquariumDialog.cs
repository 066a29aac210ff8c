/*
 * Shows a queue of localized dialog lines one at a time, revealing each with a typewriter tween
 * and a delayed voice-over, then records the dialog's tag in the save data and saves once the
 * queue is empty. Show resets the state, lowers the music playlists and calls ShowNext itself;
 * each later ShowNext call either completes a reveal still in progress or moves to the next line.
 * ShowintText and First carry the state between calls. OnDisable restores the music and invokes
 * the hide callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class AquariumDialog : MonoBehaviour
{
    public TextMeshProUGUI  labelDialogText;
    public TextMeshProUGUI  labelClickToContinue;
    public RectTransform    HelpMask;

    public List<string> DialogsList = new List<string>();

    public string Tag = "";
    /// <summary>
    /// True while the current line is still being revealed; a ShowNext call in that time finishes
    /// the reveal instead of advancing.
    /// </summary>
    public bool ShowintText = false;

    public Action OnShow;
    public Action OnHide;
    /// <summary>
    /// Set by Show so that the ShowNext call made from Show always starts the first line, even if
    /// ShowintText was left true.
    /// </summary>
    public bool First = true;

    public string CurrentDialogVoiceOver = "";

    public void Show(string tag, string[] dialogs, Action onShow = null, Action onHide = null)
    {
        Tag = tag;
        DialogsList = dialogs.ToList();
        First = true;
        OnShow = onShow;
        OnHide = onHide;
        HelpMask.gameObject.SetActive(true);
        HelpMask.sizeDelta = Vector2.zero;
        Dialogs.ShowDialog(gameObject);
        // Music is brought down to 15% over 2 seconds; OnDisable brings it back to full over 1
        // second.
        MasterAudio.FadeAllPlaylistsToVolume(0.15f, 2);
        ShowNext();
    }

    public void ShowCompleted()
    {
        if(OnShow != null) OnShow();
    }

    void OnEnable()
    {
        MasterAudio.SetGroupVolume("gamedialog", 1f);
    }

    public void OnDisable()
    {
        MasterAudio.FadeAllPlaylistsToVolume(1f, 1f);
        MasterAudio.FadeOutAllOfSound("gamedialog", 0.5f);
        if(OnHide != null) OnHide();
    }

    public void ShowNext()
    {
        if(!First && ShowintText)
        {
            // Passing true completes the running reveal before killing it, so the whole line
            // appears at once.
            labelDialogText.DOKill(true);
            ShowintText = false;
            return;
        }
        First = false;
        if (DialogsList.Count > 0)
        {
            // The localized line is formatted with the player's name as argument {0}; the
            // untranslated key is also kept as the voice-over variation name.
            labelDialogText.text = string.Format(LocalizationManager.GetTranslation(DialogsList[0]), Main.main.Player.Name);
            CurrentDialogVoiceOver = DialogsList[0];
            labelDialogText.maxVisibleCharacters = 0;
            // The callback reads the field when it fires, 0.6 s later, so a line advanced within
            // that time plays the newer line's voice-over.
            GameUtils.DelayedEvent(Main.main, 0.6f, () =>
            {
                MasterAudio.PlaySound("gamedialog",1, null, 0, CurrentDialogVoiceOver);
            });
            DialogsList.RemoveAt(0);
            ShowintText = true;
            GameUtils.ChangeAlpha(labelClickToContinue, 0);
            // Speed-based at 45 characters per second after a 0.8 s delay, so a 90-character line
            // finishes about 2.8 s after the call.
            labelDialogText.DOMaxVisibleCharacters(labelDialogText.text.Length, 45).SetDelay(.8f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(()=>
            {
                ShowintText = false;
                labelClickToContinue.DOFade(1, 0.5f);
            });
        }
        else
        {
            // Recording the tag keeps AquariumUI.CheckDialog from showing this dialog again.
            Main.main.Player.SaveData.AquariumDialogs.Add(Tag);
            Dialogs.CloseDialog(gameObject);
            Main.main.Save();
        }
    }

    

}
