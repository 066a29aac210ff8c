/*
 * Game mode picker: each enable mirrors the active player's saved mode onto three toggles, and Ok
 * stores the toggle that is on, closes this dialog, then settles difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

public class formGameMode : MonoBehaviour
{
    public Toggle Relaxed;
    public Toggle Challenge;
    public Toggle Timed;


    public void OnEnable()
    {
        Relaxed.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed;
        Challenge.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmChallenge;
        Timed.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmTimed;
    }

    public void Ok()
    {
        if (Relaxed.isOn)
            Main.main.Player.SaveData.GameMode = GameMode.gmRelaxed;

        if (Challenge.isOn)
            Main.main.Player.SaveData.GameMode = GameMode.gmChallenge;

        if (Timed.isOn)
            Main.main.Player.SaveData.GameMode = GameMode.gmTimed;

        Dialogs.CloseDialog(gameObject);

        // Relaxed forces Casual without asking; Challenge and Timed open the difficulty dialog
        // next, after this one has closed.
        if (Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed)
        {
            Main.main.Player.SaveData.Difficulty = Difficulty.Casual;
        } else
        {
            Dialogs.ShowDialog(Main.main.formDifficulty);
        }

        
    }
}
