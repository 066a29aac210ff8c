/*
 * Keeps a TextMeshPro label in sync with one player value chosen by Info, rewriting it every frame
 * from Main.main.Player.SaveData.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class PlayerLabel : MonoBehaviour
{
    public PlayerLabelInfo Info;
    TextMeshProUGUI label;

    public string LevelText;

    void Start()
    {
        label = gameObject.GetComponent<TextMeshProUGUI>();

        // The translation is fetched only once, so a later language change does not reach this
        // label's LevelFormatted text.
        LevelText = LocalizationManager.GetTranslation("level");
    }

    void Update()
    {
        switch (Info)
        {
            case PlayerLabelInfo.Level:
                label.text = string.Format("{0}", Main.main.Player.SaveData.CurrentLevel);
                break;

            case PlayerLabelInfo.LevelFormatted:

                // TextMeshPro's SetText fills the translated format's placeholder with the level
                // number.
                label.SetText(LevelText, Main.main.Player.SaveData.CurrentLevel);
                break;

            case PlayerLabelInfo.Score:
                label.text = string.Format("{0}", Main.main.Player.SaveData.Score);
                break;

            case PlayerLabelInfo.Coins:
                label.text = string.Format("{0}", Main.main.Player.SaveData.Coins);
                break;

            case PlayerLabelInfo.Diamonds:
                // Diamonds still animating are subtracted. For example, 120 saved with 20 in
                // flight shows 100.
                label.text = string.Format("{0}", Main.main.Player.SaveData.Diamonds - DiamondBonus.DiamondsAnimating);
                break;


        }
    }
}
