/*
 * Shows a help dialog for a power-up. Show sets localized text, puts the panel 250 units below the
 * power-up's button and the mask over that button, and offsets a hidden arrow. It then hands
 * Dialogs.ShowDialog a callback that reveals the arrow pointing right. Close sets Main's
 * blocked-UI tick count to 0.5 and fades the arrow out before deactivating and closing the dialog.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formPowerUpUnlocked : MonoBehaviour
{
    public TextMeshProUGUI labelText;

    public ArrowHelp Arrow;

    public RectTransform Mask;

    public void Show(string helpTag, LevelPowerUps powerup, int ArrowOffSetY = 0, int ArrowOffSetX = 500)
    {
        labelText.text = LocalizationManager.GetTranslation(helpTag);

        transform.position = new Vector3(
            transform.position.x,
            LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position.y - 250,
            transform.position.z
        );

        Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(ArrowOffSetX, ArrowOffSetY);
        Mask.transform.position = LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position;

        // Hidden here; the ShowDialog callback is what shows it again.
        Arrow.gameObject.SetActive(false);
        
        Dialogs.ShowDialog(GetComponent<Dialog>(), 2f, () =>
        {
            Arrow.Show(
                GameUtils.Translate(
                    Arrow.transform.position,
                    ArrowOffSetX,
                    ArrowOffSetY),
                ArrowDirection.Right);
        });
    }

    public void Close()
    {
        Main.main.SetBlockedUITickCount(0.5f);

        DOTween.ToAlpha(() => Arrow.GetComponent<Image>().color, x => Arrow.GetComponent<Image>().color = x, 0, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Dialogs.CloseDialog(GetComponent<Dialog>());
        });
    }

    public void OnDisable()
    {
        Debug.Log("Disable");
    }
}
