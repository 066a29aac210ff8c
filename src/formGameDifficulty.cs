/*
 * Difficulty picker: each enable copies the active player's saved difficulty onto the two toggles,
 * and Ok writes back the toggle that is on and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class formGameDifficulty : MonoBehaviour
{
    public Toggle Casual;
    public Toggle Expert;



    public void OnEnable()
    {
        Casual.isOn = Main.main.Player.SaveData.Difficulty == Difficulty.Casual;
        Expert.isOn = Main.main.Player.SaveData.Difficulty == Difficulty.Expert;
    }

    public void Ok()
    {
        if (Casual.isOn) Main.main.Player.SaveData.Difficulty = Difficulty.Casual;
        // Expert is checked last, so it wins if both are on; with neither on, the saved difficulty
        // is kept.
        if (Expert.isOn) Main.main.Player.SaveData.Difficulty = Difficulty.Expert;
        Dialogs.CloseDialog(gameObject);
    }
}
