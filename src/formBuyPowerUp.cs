/*
 * Runs the purchase dialog for a level power-up in packs of one, three or six. Show copies the
 * LevelPowerUp's sprite into the three images, fills the diamond prices and looks up title and
 * description terms from the sprite name before opening the dialog. Each Buy method compares its
 * pack price with the player's diamonds. When the player is short, the buy button fades out for
 * about two seconds while a message fades in. Otherwise it spawns the diamond-spend and
 * bought-power-up effects, plays a sound and closes the dialog. Disabling the dialog saves the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class formBuyPowerUp : MonoBehaviour
{
    [Header("Editor")]

    public UnityEngine.UI.Image PowerUp;
    public UnityEngine.UI.Image PowerUp3;
    public UnityEngine.UI.Image PowerUp6;
    public TextMeshProUGUI labelPrice;
    public TextMeshProUGUI NeedMoreCoins;

    public TextMeshProUGUI labelPrice3;
    public TextMeshProUGUI NeedMoreCoins3;

    public TextMeshProUGUI labelPrice6;
    public TextMeshProUGUI NeedMoreCoins6;


    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelDescription;

    public CanvasGroup btBuyPrice;
    public CanvasGroup btBuyPrice3;
    public CanvasGroup btBuyPrice6;

    [Header("Runtime")]
    public LevelPowerUp LevelPowerUp;
    void OnDisable()
    {
        // Saving happens only in play mode, not when the object is disabled in the editor.
        if (Application.isPlaying)
        {
            Main.main.Save();
        }
    }
    public void Show(LevelPowerUp _powerUp)
    {
        LevelPowerUp = _powerUp;
        PowerUp.sprite = LevelPowerUp.Sprite;
        PowerUp3.sprite = LevelPowerUp.Sprite;
        PowerUp6.sprite = LevelPowerUp.Sprite;
        labelPrice.text = _powerUp.DiamondPrice.ToString();
        labelPrice3.text = _powerUp.DiamondPrice3.ToString();
        labelPrice6.text = _powerUp.DiamondPrice6.ToString();

        // Term keys come from the sprite name with "powerup_" removed, e.g. "powerup_bomb" gives
        // "bomb" and "help_bomb".
        labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(_powerUp.Sprite.name.Replace("powerup_", ""));
        labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_" + _powerUp.Sprite.name.Replace("powerup_", ""));
        Dialogs.ShowDialog(gameObject);
    }

    public void Buy()
    {
        // Strict comparison, so having exactly the price in diamonds is enough to buy.
        if (LevelPowerUp.DiamondPrice > Main.main.Player.SaveData.Diamonds)
        {
            NeedMoreCoins.gameObject.SetActive(true);
            // Starting from alpha 0 makes the message fade in from invisible.
            NeedMoreCoins.alpha = 0;
            btBuyPrice.DOFade(0, 0.5f);
            NeedMoreCoins.DOFade(1, 0.5f);

            // The delayed fades start 2 s from now and end at 2.5 s, swapping the button back in.
            // The message object stays active at alpha 0.
            NeedMoreCoins.DOFade(0, 0.5f).SetDelay(2);
            btBuyPrice.DOFade(1, 0.5f).SetDelay(2);            
        }
        else
        {
            DiamondUse.Spawn(LevelPowerUp.DiamondPrice, labelPrice.transform.position);
            // The last argument is the pack size; Buy3 and Buy6 pass 3 and 6.
            BoughtPowerUp.Spawn(PowerUp.transform.position, LevelPowerUp, 1);
            MasterAudio.PlaySound("sfx_buyitem");            
            Dialogs.CloseDialog(gameObject);
        }

    }

    public void Buy3()
    {
        // Follows the same flow as Buy, using DiamondPrice3 and the three-pack controls.
        if (LevelPowerUp.DiamondPrice3 > Main.main.Player.SaveData.Diamonds)
        {
            NeedMoreCoins3.gameObject.SetActive(true);
            NeedMoreCoins3.alpha = 0;
            btBuyPrice3.DOFade(0, 0.5f);
            NeedMoreCoins3.DOFade(1, 0.5f);

            NeedMoreCoins3.DOFade(0, 0.5f).SetDelay(2);
            btBuyPrice3.DOFade(1, 0.5f).SetDelay(2);
        }
        else
        {
            DiamondUse.Spawn(LevelPowerUp.DiamondPrice3, labelPrice3.transform.position);
            BoughtPowerUp.Spawn(PowerUp3.transform.position, LevelPowerUp, 3);
            MasterAudio.PlaySound("sfx_buyitem");            
            Dialogs.CloseDialog(gameObject);
        }

    }

    public void Buy6()
    {
        // Follows the same flow as Buy, using DiamondPrice6 and the six-pack controls.
        if (LevelPowerUp.DiamondPrice6 > Main.main.Player.SaveData.Diamonds)
        {
            NeedMoreCoins6.gameObject.SetActive(true);
            NeedMoreCoins6.alpha = 0;
            btBuyPrice6.DOFade(0, 0.5f);
            NeedMoreCoins6.DOFade(1, 0.5f);

            NeedMoreCoins6.DOFade(0, 0.5f).SetDelay(2);
            btBuyPrice6.DOFade(1, 0.5f).SetDelay(2);
        }
        else
        {
            DiamondUse.Spawn(LevelPowerUp.DiamondPrice6, labelPrice6.transform.position);
            BoughtPowerUp.Spawn(PowerUp6.transform.position, LevelPowerUp, 6);
            MasterAudio.PlaySound("sfx_buyitem");
            Dialogs.CloseDialog(gameObject);
        }

    }
}
