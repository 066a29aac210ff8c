/*
 * Tutorial help bubble that pages through localization keys, one page per click, and can spotlight
 * parts of the screen with one or two mask rectangles and point with an arrow. Show translates and
 * removes the first key, then opens the dialog; CloseHelp either re-shows the remaining keys or
 * closes and runs the completion callback. Clicks are ignored during the first half second of a
 * page and while a yes/no answer is pending, which DisableTutorial and KeepTutorial clear. Update
 * advances that timer and keeps the first mask following its target.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class formHelp : MonoBehaviour
{
    [Header("Mask")]
    public RectTransform HelpMask;
    public RectTransform HelpMask2;
    public GameObject objectToPointAtMask;
    public Vector3 objectToPointAtMaskOffSet;

    [Header("Help")]
    public ArrowHelp ArrowHelp;
    [Header("Editor")]
    public RectTransform btYesNo;
    public TextMeshProUGUI labelHelp;
    public Action onCompleted;
    public RectTransform Backgroud;
    
    public List<string> Tags = new List<string>();
    Vector3 Position;
    /// <summary>
    /// Seconds since the current page appeared; Show resets it and Update grows it, and CloseHelp
    /// reads it.
    /// </summary>
    float VisibleTickCount;
    public bool NeedYesNoAnswer;

    public void ShowArrowHelp(Vector3 _Pos, ArrowDirection dir)
    {
        ArrowHelp.Show(_Pos, dir);
    }

    public void HideArrowHelp()
    {
        ArrowHelp.Hide();
    }

    public void OnDisable()
    {
        LevelUI.instance.LevelTutorial.LastHelpTickCount = 0;
        if (LevelUI.instance.HintArrow) LevelUI.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("Board");
    }

    public void Show(string[] _Tags, float X, float Y, Action _onShow, Action _onCompleted)
    {
        VisibleTickCount = 0;
        Tags.Clear();
        Tags.AddRange(_Tags);
        transform.position = new Vector3(X, Y);
        onCompleted = _onCompleted;
        // _Tags must hold at least one key; the first is shown now and removed, so Tags keeps only
        // the pages still to come.
        labelHelp.text = LocalizationManager.GetTranslation(Tags[0]);
        Tags.RemoveAt(0);
        Dialogs.ShowDialog(gameObject, 0, _onShow);
    }

    public void CloseHelp()
    {
        // A click within 0.5 s of a page appearing is ignored, and because Show resets the timer,
        // this applies to every page.
        if (VisibleTickCount < 0.5f) return;
        
        if (NeedYesNoAnswer) return;

        if (Tags.Count > 0)
        {
            MasterAudio.PlaySound("sfx_click");
            // Shows the next page at the same position and keeps the same completion callback.
            Show(Tags.ToArray(), transform.position.x, transform.position.y, null, onCompleted);
            return;
        }

        Dialogs.CloseDialog(gameObject);
        // The callback runs only after the last page, once the dialog is closed.
        if (onCompleted != null) onCompleted();
        LevelUI.instance.LevelTutorial.LastHelpTickCount = 0;
    }

    public void DisableTutorial()
    {
        NeedYesNoAnswer = false;
        // Help is turned off for the active player; NeedYesNoAnswer is cleared first or CloseHelp
        // would return without closing.
        Main.main.Player.SaveData.ShowHelp = false;
        CloseHelp();
    }

    public void KeepTutorial()
    {
        NeedYesNoAnswer = false;
        CloseHelp();
    }

    public void HideHelpMask()
    {
        HelpMask.gameObject.SetActive(false);
        HelpMask2.gameObject.SetActive(false);
    }

    public void ShowHelpMask()
    {
        HelpMask.gameObject.SetActive(true);
        HelpMask.position = Vector2.zero;
        HelpMask.sizeDelta = Vector3.zero;
    }

    public void ShowHelpMask(GameObject objectToPointAt, Vector2 offset, Vector2 _Size)
    {
        objectToPointAtMask = objectToPointAt;
        objectToPointAtMaskOffSet = offset;
        HelpMask.gameObject.SetActive(true);
        // With no target object the offset is used as the position itself.
        HelpMask.position = objectToPointAt ? objectToPointAt.transform.position.Translate(objectToPointAtMaskOffSet) : objectToPointAtMaskOffSet;
        HelpMask.sizeDelta = _Size;
    }

    public void ShowHelpMask2(Vector2 pos, Vector2 _Size)
    {
        HelpMask2.gameObject.SetActive(true);
        HelpMask2.position = pos;
        HelpMask2.sizeDelta = _Size;
    }

    private void Update()
    {
        VisibleTickCount += Time.deltaTime;

        // The parameterless ShowHelpMask leaves the stored target in place, so a target set
        // earlier still moves the mask here.
        if (HelpMask.gameObject.activeSelf && objectToPointAtMask != null)
        {
            HelpMask.position = objectToPointAtMask.transform.position.Translate(objectToPointAtMaskOffSet);
        }
    }
}
