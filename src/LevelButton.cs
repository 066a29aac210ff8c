/*
 * Drives one level-select button. On enable it shows the level number, locks the button when the
 * level is past the player's unlocked level, and uses the selected sprite for the current level. A
 * press on a locked button only fires a Click animation. Otherwise it closes the book dialog,
 * stores the level as current, and then either hands off to the aquarium, shows the demo-ended
 * dialog, or restarts the level.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Playables;

public class LevelButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Image Image;
    public Animator Animator;
    public TextMeshProUGUI label;
    public int Level;

    [Header("Runtime")]
    public bool Locked;

    public void OnPointerDown(PointerEventData eventData)
    {
        MasterAudio.PlaySound("sfx_click");
        if (Locked)
        {
            Animator.SetTrigger("Click");
        }
        else
        {
            Dialogs.CloseDialog(Main.main.frameBook.gameObject);

            // The level is stored before the branches, so the aquarium path and the demo check
            // both see it. For example, pressing level 51 in a demo shows formDemoEnded instead of
            // restarting.
            Main.main.Player.SaveData.CurrentLevel = Level;

            if (frameBook.instance.OpeningFromAquarium)
            {
                AquariumUI.instance.Play();
            }
            else
            {
                if (Main.main.Config.Demo && Main.main.Player.SaveData.CurrentLevel > 50)
                {
                    Dialogs.ShowDialog(Main.main.formDemoEnded);
                }
                else
                {
                    Main.main.Player.SaveData.CurrentLevel = Level;

                    LevelUI.instance.RestartLevel();
                }
            }
        }
    }

    private void OnEnable()
    {
        label.text = String.Format("{0}", Level);

        // Computed only on enable. For example, with UnlockedLevel at 7, a button for level 8 is
        // locked and a button for 7 or lower is not.
        Locked = Main.main.Player.SaveData.UnlockedLevel < Level;

        Animator.SetBool("Locked", Locked);
        Animator.SetBool("Completed", Main.main.Player.LevelInfo(Level).Completed);

        // The highlight sprite is chosen only on enable, so a change to CurrentLevel shows after
        // the button is next enabled.
        Image.sprite = Main.main.Player.SaveData.CurrentLevel == Level ? Main.main.GameSpriteAtlas.GetSprite("book_level.selected") : Main.main.GameSpriteAtlas.GetSprite("book_level");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover state goes to the Animator only; locked buttons get it too.
        Animator.SetBool("MouseIsOver", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Animator.SetBool("MouseIsOver", false);
    }
}
