/*
 * Holds the level's power-ups and previews which tokens the active one would hit. Awake publishes
 * the component as a static instance, and StartPowerUps starts each listed power-up. While a
 * power-up is active, each change of the board's hovered token is copied into this bar's focus and
 * the board's. The same change rebuilds TokensAfetados: one token for Wand or Hammer, or every
 * visible token sharing the target's ID for Trident. With no power-up active, the list is emptied
 * every frame.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelPowerUpBar : MonoBehaviour
{
    public static LevelPowerUpBar instance;

    public LevelPowerUp ActivePowerUp;
    public Token TokenEmFoco;
    public CanvasGroup Help;
    public TextMeshProUGUI HelpDescription;
    public bool UsingPowerUp;


    /// <summary>
    /// Tokens the active power-up would affect; it is cleared before each rebuild.
    /// </summary>
    public List<Token> TokensAfetados = new List<Token>();

    public List<LevelPowerUp> LevelPowerUpList = new List<LevelPowerUp>();

    /// <summary>
    /// Linear search returning the first entry of that kind, or null when none matches; GetPowerUp
    /// below does the same.
    /// </summary>
    public LevelPowerUp getLevelPowerUp(LevelPowerUps _PowerUp)
    {
        foreach (var item in LevelPowerUpList)
        {
            if (item.PowerUp == _PowerUp)
            {
                return item;
            }
        }

        return null;
    }

    void Awake()
    {
        // The last bar to wake becomes the shared instance, which LevelUI.StartNow uses to start
        // the power-ups.
        instance = this;
    }

    public void StartPowerUps()
    {
        foreach (var item in LevelPowerUpList)
        {
            item.StartPowerUp();
        }
    }

    void Update()
    {
        if (!ActivePowerUp)
        {
            // With no power-up selected, the preview is cleared every frame so it does not outlive
            // the selection.
            TokensAfetados.Clear();
        }

        if (Main.main.isCheatEnabled)
        {
            if (Input.GetKeyDown(KeyCode.U))
            {
                // With cheats on, U marks each listed power-up unlocked with a quantity of one and
                // adds the four help keys on every pass of the loop.
                foreach (var item in LevelPowerUpList)
                {
                    item.ShowUnlock();
                    Main.main.Player.SaveData.Help.Add("help_wand");
                    Main.main.Player.SaveData.Help.Add("help_hammer");
                    Main.main.Player.SaveData.Help.Add("help_whirlpool");
                    Main.main.Player.SaveData.Help.Add("help_trident");
                    item.PowerUpSave.Unlocked = true;
                    item.PowerUpSave.Qtde = 1;
                }

            }
        }


        // TokenEmFoco is only updated while a power-up is active, so after one is deselected the
        // comparison can stay unequal until the next activation triggers a rebuild.
        if (Board.board.TokenMouseOver != TokenEmFoco)
        {
            if (ActivePowerUp)
            {
                TokensAfetados.Clear();

                // Both this bar and the board now focus the hovered token, which is null when
                // nothing is under the pointer, hence the check below.
                TokenEmFoco = Board.board.TokenEmFoco = Board.board.TokenMouseOver;

                if (TokenEmFoco)
                {
                    switch (ActivePowerUp.PowerUp)
                    {
                        case LevelPowerUps.Wand:
                            // && binds tighter than ||, so this accepts a plain token that no
                            // obstacle holds, or any token flagged WandWillAffect whatever its
                            // type.
                            if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None || TokenEmFoco.WandWillAffect)
                            {
                                TokensAfetados.Add(TokenEmFoco);

                                return;
                            }
                            break;
                        case LevelPowerUps.Hammer:
                            // The mirror of the Wand test: a plain token that an obstacle holds,
                            // or any token flagged HammerWillAffectIt.
                            if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern != TabObstacle.None || TokenEmFoco.HammerWillAffectIt)
                            {
                                TokensAfetados.Add(TokenEmFoco);

                                return;
                            }
                            break;
                        case LevelPowerUps.Trident:
                            // Only a plain, free target starts a Trident preview, which then
                            // gathers every plain token with the same TokenID across the grid.
                            if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None)
                            {
                                // GetLowerBound and GetUpperBound walk the whole 2D array whatever
                                // its base index.
                                for (int x = Board.board.Tabs.GetLowerBound(0); x <= Board.board.Tabs.GetUpperBound(0); x++)
                                {
                                    for (int y = Board.board.Tabs.GetLowerBound(1); y <= Board.board.Tabs.GetUpperBound(1); y++)
                                    {
                                        BoardTab tab = Board.board.Tabs[x, y];

                                        // Invisible or locked cells are skipped, and so are empty
                                        // ones, before the ID is compared.
                                        if (tab.IsInvisibleOrLocked(false)) continue;
                                        if (tab.Token == null) continue;

                                        if (tab.Token.TokenID == TokenEmFoco.TokenID && tab.Token.Info.TipoToken == TipoToken.Token)
                                        {
                                            TokensAfetados.Add(tab.Token);
                                        }
                                    }
                                }

                                //Shuffle
                                GameUtils.Shuffle(TokensAfetados, new System.Random((int)Time.time));
                                //Garantee target is shown as last
                                // Wherever the shuffle put it, or if the grid scan missed it (its
                                // cell counts as invisible or locked), the target goes last.
                                TokensAfetados.Remove(TokenEmFoco);
                                TokensAfetados.Add(TokenEmFoco);
                            }
                            break;
                    }



                }

            }
        }
    }

    /// <summary>
    /// Same lookup as getLevelPowerUp: the first entry of that kind, or null.
    /// </summary>
    public LevelPowerUp GetPowerUp(LevelPowerUps powerup)
    {
        foreach (var item in LevelPowerUpList)
        {
            if (item.PowerUp == powerup)
            {
                return item;
            }
        }

        return null;
    }
}
