using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A modal window. Dialogs shows and closes it; this component holds its settings and ends the
/// close.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Dialog : MonoBehaviour
{
    public ShowDialogEffect ShowEffect;

    /// <summary>
    /// Backdrops faded to BlackAlpha behind the dialog. Black must be set: closing fades it.
    /// </summary>
    public Image Black;
    public Image Black2;
    public float BlackAlpha = 0.5f;

    /// <summary>
    /// Clicked by Escape and Return while this is the top dialog.
    /// </summary>
    public Button EscapeButton;
    public Button OkButton;
    public Selectable FocusOnShow;

    public UnityEvent AfterShow = new UnityEvent();
    public Action OnShow;
    public Action OnHide;

    Vector3 StartPosition;

    void Awake()
    {
        StartPosition = transform.localPosition;
    }

    /// <summary>
    /// Closes this dialog; its close and cancel buttons call it.
    /// </summary>
    public void Close()
    {
        Dialogs.CloseDialog(this);
    }

    /// <summary>
    /// End of the close animation: hides the object, puts it back where it was first shown, since
    /// the Move close leaves it off screen, then runs OnHide.
    /// </summary>
    public void FinishHide()
    {
        gameObject.SetActive(false);
        transform.localPosition = StartPosition;
        OnHide?.Invoke();
    }
}
