/*
 * Level button of the editor's load and save dialogs: it closes the topmost modal, then either
 * loads its level or, for saving, stamps its level and difficulty on the board before handing over
 * to the editor.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour
{
    public int LevelNumber;
    public Difficulty Difficulty;

    public void LoadLevel()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
        BoardSaveLoad.Instance.Load(LevelNumber, Difficulty);
    }

    public void SaveOk()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
        Board.board.Info.Level = LevelNumber;
        Board.board.Info.Difficulty = Difficulty;
        BoardEditor.instance.SaveOk();
    }
}
