using TMPro;
using UnityEngine;

public class formDeletePlayer : MonoBehaviour
{
    public formPlayers formPlayers;


    public void DeletePlayerOk()
    {
        //delete: the active player stays active (one place down if an earlier one goes); deleting it activates the last one
        int active = Main.main.SaveData.ActivePlayerIndex;
        Main.main.SaveData.playerList.RemoveAt(formPlayers.SelectedIndex);      Main.main.SaveData.ActivePlayerIndex = formPlayers.SelectedIndex == active ? Main.main.SaveData.playerList.Count - 1 : formPlayers.SelectedIndex < active ? active - 1 : active;
        formPlayers.UpdatePlayerList();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void DeletePlayerCancel()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
