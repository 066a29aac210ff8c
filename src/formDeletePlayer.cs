using TMPro;
using UnityEngine;

public class formDeletePlayer : MonoBehaviour
{
    public formPlayers formPlayers;


    public void DeletePlayerOk()
    {
        //delete
        Main.main.SaveData.playerList.RemoveAt(formPlayers.SelectedIndex);      Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
        formPlayers.UpdatePlayerList();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void DeletePlayerCancel()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
