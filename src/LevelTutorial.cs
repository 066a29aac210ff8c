/*
 * Shows tutorial hints and power-up unlock help during play, one at a time, and records each shown
 * hint by tag in the player's save so it appears once. Update advances two timers while no dialog
 * is open, calls CheckHelp every frame, and runs a separate countdown for the bonus power-up
 * dialog. CheckHelp picks the hints for the current level in a fixed order and then checks the
 * power-up unlocks. Every hint goes through CheckNeedShowHelp, which records the tag, opens
 * formHelp and restarts the gap timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DarkTonic.MasterAudio;

public class LevelTutorial : MonoBehaviour
{
    [Header("Editor")]
    public Dialog formHelpBonusPowerup;
    public formHelp formHelp;

    [Header("Runtime")]
    public bool CanShowHelp;

    /// <summary>
    /// Seconds of play with no dialog open. A hint needs more than 1.
    /// </summary>
    public float PlayingTickCount;
    /// <summary>
    /// Seconds since the last hint was shown. CheckNeedShowHelp resets it to 0, and a hint needs
    /// more than 2.
    /// </summary>
    public float LastHelpTickCount;
    /// <summary>
    /// Countdown in seconds for the bonus power-up dialog. Any value at or below 0 means no
    /// countdown is running.
    /// </summary>
    public float TemBonusPowerUp = -1;

    public void OnEnable()
    {
        // Starting at 2 means the "more than 2" gap test passes as soon as the counter grows, so
        // the first hint mostly waits on PlayingTickCount.
        LastHelpTickCount = 2;
    }

    void Update()
    {
        if (Dialogs.Modals.Count == 0)
        {
            if (CanShowHelp)
            {
                // Both counters advance by the fixed timestep each frame. They stop while any
                // dialog is open or CanShowHelp is off.
                PlayingTickCount += Time.fixedDeltaTime;
                LastHelpTickCount += Time.fixedDeltaTime;
            }
        }

        if (Board.board.isPlaying())
        {
            if (CanShowHelp)
            {
                // CheckHelp runs first and may open a hint. The checks below then see
                // LastHelpTickCount reset to 0, which holds the countdown for at least 2 s.
                CheckHelp();

                if (Board.board.isPlaying())
                {
                    if (Main.main.Player.SaveData.ShowHelp)
                    {
                        if (Dialogs.Modals.Count == 0)
                        {
                            if (PlayingTickCount > 1)
                            {
                                if (LastHelpTickCount > 2)
                                {
                                    if (TemBonusPowerUp > 0)
                                    {
                                        // The countdown pauses whenever any check above fails, so
                                        // it only counts time when help is allowed and nothing is
                                        // open. For example, starting from 3 it fires on the frame
                                        // that takes it below 0, after about 3 s of such time.
                                        TemBonusPowerUp -= Time.deltaTime;

                                        if (TemBonusPowerUp < 0)
                                        {
                                            // The tag makes this dialog appear once per save. If
                                            // the tag is already present, the countdown just ends,
                                            // because the value is now negative.
                                            if (!Main.main.Player.SaveData.Help.Contains("help_bonus_powerup"))
                                            {
                                                Main.main.Player.SaveData.Help.Add("help_bonus_powerup");
                                                Dialogs.ShowDialog(formHelpBonusPowerup);
                                            }
                                        } // Bonus Powerup Hint
                                    } // TemBonusPowerup
                                } // LastHelpTickCount
                            } // PlayingTickCount
                        } // No Dialog Open
                    } // Show Help
                } // isPlaying 2
            } // CanShowHelp
        } // isPlaying
    }

    /// <summary>
    /// Shows at most one new hint per call. Every check must pass: the board is playing, no modal
    /// is open, more than 1 s of play, more than 2 s since the last hint, and the help form is
    /// closed. With help enabled, the current level's hints are tried in order and the first unseen
    /// one is shown, after which the method returns. Later hints wait until the form closes and the
    /// gap passes again. Power-up unlocks are checked whether help is on or off.
    /// </summary>
    public void CheckHelp()
    {
        if (Board.board.isPlaying())
        {
            if (Dialogs.Modals.Count == 0)
            {
                if (PlayingTickCount > 1)
                {
                    if (LastHelpTickCount > 2)
                    {
                        // While the help form is still open, no further hint is considered, which
                        // keeps hints strictly one after another.
                        if (!formHelp.gameObject.activeSelf)
                        {
                            if (Main.main.Player.SaveData.ShowHelp)
                            {

                                // ============================================================

                                if (Main.main.Player.SaveData.CurrentLevel == 1)
                                {

                                    // Book Shenanigans
                                    if (CheckNeedShowHelp(new string[] { "showtutorial" }, 0, 0, () =>
                                    {
                                        // Highlights the book button and points an arrow at it.
                                        // This is the only per-level hint shown with a yes/no
                                        // choice.
                                        formHelp.ShowHelpMask(LevelUI.instance.btBook, new Vector2(0, 0), new Vector2(92, 82));
                                        formHelp.ShowArrowHelp(LevelUI.instance.btBook.transform.position.Translate(-95, 0, 0), ArrowDirection.Right);
                                    }, () =>
                                    {
                                        formHelp.HideArrowHelp();
                                        formHelp.HideHelpMask();
                                    }, true)) return;

                                    // Swap Mode
                                    if (CheckNeedShowHelp(new string[] { "help_swapmode" }, 220, 0, () =>
                                    {
                                        // Masks the token returned by BoardTokenInColunaLinha(3,
                                        // 4), marks the board as showing swap-mode help, and turns
                                        // off the board's hint.
                                        formHelp.ShowHelpMask(Board.board.BoardTokenInColunaLinha(3, 4).gameObject, new Vector3(35, 0, 0), new Vector2(290, 131));
                                        Board.board.ShowingHelpSwapMode = true;
                                        Board.board.ShowHint(false);
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;

                                    // Golden Tile
                                    if (CheckNeedShowHelp(new string[] { "help_goldentile" }, -64, -200, () =>
                                    {
                                        // Each earlier level-1 tag must already be recorded before
                                        // this check is reached, so golden tile help only follows
                                        // the first two hints.
                                        formHelp.ShowHelpMask(Board.board.BoardTokenInColunaLinha(6, 5).gameObject, new Vector3(35, 20, 0), new Vector2(500, 190));

                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;

                                    // Crate
                                    if (Board.board.Statistics.Movements >= 3)
                                    {
                                        // Crate help waits for at least 3 moves from the board
                                        // statistics.
                                        if (CheckNeedShowHelp(new string[] { "help_crate" }, 0, 95, () =>
                                        {
                                            formHelp.ShowHelpMask(null, new Vector2(-70, -225), new Vector2(1000, 400));

                                        }, () =>
                                        {
                                            formHelp.HideHelpMask();
                                        })) return;
                                    }

                                    // TaskBar
                                    if (Board.board.Statistics.Movements >= 6)
                                    {
                                        // Task bar help needs 6 moves. An unseen crate hint
                                        // returns first, so a player already at 6 moves sees the
                                        // crate hint and gets this one after the next gap.
                                        if (CheckNeedShowHelp(new string[] { "help_taskbar" }, 0, 0, () =>
                                        {
                                            formHelp.ShowHelpMask(LevelUI.instance.btBook, new Vector3(-205, 0, 0), new Vector2(450, 150));
                                            formHelp.ShowArrowHelp(LevelUI.instance.btBook.transform.position.Translate(-350, -80, 0), ArrowDirection.Up);

                                        }, () =>
                                        {
                                            formHelp.HideArrowHelp();
                                            formHelp.HideHelpMask();
                                        })) return;
                                    }
                                }






                                // ============================================================

                                else if (Main.main.Player.SaveData.CurrentLevel == 2)
                                {
                                    // Level 2 waits for 4 moves and then explains the limit for
                                    // the game mode: moves for challenge, time for timed. Other
                                    // modes get no level-2 hint.
                                    if (Board.board.Statistics.Movements >= 4)
                                    {

                                        // Movements Left / Time
                                        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge)
                                        {
                                            if (CheckNeedShowHelp(new string[] { "help_moves" }, 0, 0, () =>

                                            {
                                                formHelp.ShowHelpMask(LevelUI.instance.MovementsLeftLabel.gameObject, new Vector3(0, 0, 0), new Vector2(150, 150));
                                                formHelp.ShowArrowHelp(LevelUI.instance.MovementsLeftLabel.transform.position.Translate(0, -80, 0), ArrowDirection.Up);

                                            }, () =>
                                            {
                                                formHelp.HideArrowHelp();
                                                formHelp.HideHelpMask();
                                            })) return;

                                        }
                                        else
                                        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
                                        {
                                            if (CheckNeedShowHelp(new string[] { "help_time" }, 0, 0, () =>

                                            {
                                                // Timed mode highlights the same MovementsLeftLabel
                                                // as challenge mode, with the same mask and arrow.
                                                formHelp.ShowHelpMask(LevelUI.instance.MovementsLeftLabel.gameObject, new Vector3(0, 0, 0), new Vector2(150, 150));
                                                formHelp.ShowArrowHelp(LevelUI.instance.MovementsLeftLabel.transform.position.Translate(0, -80, 0), ArrowDirection.Up);
                                            }, () =>
                                            {
                                                formHelp.HideArrowHelp();
                                                formHelp.HideHelpMask();
                                            })) return;
                                        }
                                    }
                                }

                                // ============================================================
                                else if (Main.main.Player.SaveData.CurrentLevel == 5)
                                {
                                    // Gold Nugget
                                    if (CheckNeedShowHelp(new string[] { "help_goldnugget" }, 280, 0, () =>
                                    {
                                        // From level 5 on, each listed level has a single hint,
                                        // placed by fixed offsets and sizes with no target object.
                                        formHelp.ShowHelpMask(null, new Vector3(-75, 0, 0), new Vector2(240, 800));

                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 9)
                                {
                                    // Chain
                                    if (CheckNeedShowHelp(new string[] { "help_chain" }, -165, -20, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(240, -10, 0), new Vector2(320, 140));

                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 11)
                                {
                                    // Chest
                                    if (CheckNeedShowHelp(new string[] { "help_chest" }, 0, -220, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(-45, 0, 0), new Vector2(150, 150));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }

                                else if (Main.main.Player.SaveData.CurrentLevel == 14)
                                {
                                    // Key Lock
                                    if (CheckNeedShowHelp(new string[] { "help_keylock" }, 0, -220, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(-45, -10, 0), new Vector2(120, 120));
                                        // Key lock help also opens a second mask through
                                        // ShowHelpMask2, as portal help does on level 18.
                                        formHelp.ShowHelpMask2(new Vector3(-45, 185, 0), new Vector2(120, 120));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }

                                else if (Main.main.Player.SaveData.CurrentLevel == 18)
                                {
                                    // Portal
                                    if (CheckNeedShowHelp(new string[] { "help_portal" }, 0, 0, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(-435, -370, 0), new Vector2(120, 60));
                                        formHelp.ShowHelpMask2(new Vector3(85, 275, 0), new Vector2(120, 60));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 20)
                                {
                                    // Stone
                                    if (CheckNeedShowHelp(new string[] { "help_stone" }, -140, 30, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(250, 50, 0), new Vector2(375, 120));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 31)
                                {
                                    // Ice                                
                                    if (CheckNeedShowHelp(new string[] { "help_ice" }, -30, -195, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(20, 55, 0), new Vector2(120, 120));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 40)
                                {
                                    // Moss
                                    if (CheckNeedShowHelp(new string[] { "help_moss" }, 150, 30, () =>
                                    {
                                        formHelp.ShowHelpMask(null, new Vector3(-300, 110, 0), new Vector2(300, 300));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }
                                else if (Main.main.Player.SaveData.CurrentLevel == 51)
                                {
                                    // Metal                                   
                                    if (CheckNeedShowHelp(new string[] { "help_metal" }, 0, 110, () =>
                                    {
                                        // Metal is the last entry in this chain. Levels not listed
                                        // here get no per-level hint, only the power-up check.
                                        formHelp.ShowHelpMask(null, new Vector2(-70, -145), new Vector2(1130, 130));
                                    }, () =>
                                    {
                                        formHelp.HideHelpMask();
                                    })) return;
                                }

                            }

                            // ================================================

                            // A power-up unlocks, help on or off, once no dialog or hint is open.
                            if (CheckUnlockedPowerups()) return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tries each power-up in turn and stops at the first one that opens a help. Wand is tied to
    /// level 2, hammer to 8, whirlpool to 12 and trident to 16, using slots 0 to 3 of the power-up
    /// bar.
    /// </summary>
    private bool CheckUnlockedPowerups()
    {

        if (CheckUnlockPowerUp(0, 2, LevelPowerUps.Wand, "help_wand")) return true;
        if (CheckUnlockPowerUp(1, 8, LevelPowerUps.Hammer, "help_hammer")) return true;
        if (CheckUnlockPowerUp(2, 12, LevelPowerUps.Whirlpool, "help_whirlpool")) return true;
        if (CheckUnlockPowerUp(3, 16, LevelPowerUps.Trident, "help_trident")) return true;

        return false;
    }

    /// <summary>
    /// Acts only on the given level and only while the power-up is still locked. It unlocks the
    /// power-up in the save, plays the bar slot's unlock display, and then offers the tagged help.
    /// It returns true only when the help tag is newly recorded. If the tag was seen before, the
    /// unlock still happens and false is returned, so the next power-up check runs.
    /// </summary>
    public bool CheckUnlockPowerUp(int index, int level, LevelPowerUps powerup, string tag)
    {
        if (Main.main.Player.SaveData.CurrentLevel == level)
        {
            if (!Main.main.Player.GetPowerUpSave(powerup).Unlocked)
            {
                Main.main.Player.GetPowerUpSave(powerup).Unlocked = true;

                // index must match the power-up's slot in LevelPowerUpList, as the pairs in
                // CheckUnlockedPowerups do.
                LevelPowerUpBar.instance.LevelPowerUpList[index].ShowUnlock();

                if (CheckNeedShowHelp(new string[] { tag }, 50, 0, () =>
                {
                    if (Main.main.Player.SaveData.ShowHelp)
                    {
                        formHelp.ShowHelpMask(LevelPowerUpBar.instance.LevelPowerUpList[index].PowerFill.gameObject, new Vector3(0, 0, 0), new Vector2(160, 160));
                        formHelp.ShowArrowHelp(LevelPowerUpBar.instance.LevelPowerUpList[index].PowerFill.transform.position.Translate(-200, -10, 0), ArrowDirection.Right);
                    }
                }, () =>
                {
                    formHelp.HideArrowHelp();
                    formHelp.HideHelpMask();
                    // When the help closes, the power-up's quantity is set to 1, replacing any
                    // earlier amount.
                    Main.main.Player.GetPowerUpSave(powerup).Qtde = 1;
                }))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only Tags[0] decides whether a help was seen; the whole array goes to formHelp.Show. The tag
    /// is recorded even when ShowHelp is off, so turning help on later does not replay it, and the
    /// method returns true either way. It returns false only for a tag that is already recorded.
    /// </summary>
    public bool CheckNeedShowHelp(string[] Tags, float X, float Y, Action onShow, Action onComplete, bool ShowYesNo = false)
    {
        if (!Main.main.Player.SaveData.Help.Contains(Tags[0]))
        {
            Main.main.Player.SaveData.Help.Add(Tags[0]);

            if (Main.main.Player.SaveData.ShowHelp)
            {
                // For a yes/no help, the form's own Button is disabled and btYesNo is shown.
                // Otherwise the Button is enabled and btYesNo is hidden. NeedYesNoAnswer is only
                // set here, never cleared.
                formHelp.GetComponent<Button>().enabled = !ShowYesNo;
                formHelp.btYesNo.gameObject.SetActive(ShowYesNo);
                if (ShowYesNo) formHelp.NeedYesNoAnswer = true;
                formHelp.Show(Tags, X, Y, onShow, onComplete);
                // Restarts the 2 s gap that both CheckHelp and the bonus countdown wait on.
                LastHelpTickCount = 0;
                BoardCamera.instance.AcabaZoom();
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts every board token and its active descendants on the Board layer.
    /// GetComponentsInChildren without includeInactive skips inactive children and also returns the
    /// token's own Transform.
    /// </summary>
    public void RemoveAllFromFrontLayer()
    {
        foreach (var token in Board.board.TokenList)
        {
            token.gameObject.layer = LayerMask.NameToLayer("Board");
            foreach (var obj in token.transform.GetComponentsInChildren<Transform>())
            {
                obj.gameObject.layer = LayerMask.NameToLayer("Board");
            }
        }
    }
}
