/*
 * Pops in one finished-goal icon: sets its sprite and "x" count label, activates it at zero scale,
 * then grows it to full size over 0.5 s after the given delay with an overshooting ease.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoalCompleted : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI labelQtde;

    internal void Show(Sprite sprite, float delay, object qtde)
    {
        Image.sprite = sprite;
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        labelQtde.text = string.Format("x{0}", qtde);
        transform.DOScale(Vector3.one, 0.5f).SetDelay(delay).SetEase(Ease.OutBack);
    }
}
