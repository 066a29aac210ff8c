/*
 * Player selection dialog with five fixed toggle slots. UpdatePlayerList, run on each enable and
 * after a delete, writes each saved player's name into a slot, turns on the slot whose name
 * matches the current player, and disables the unused slots; the New and Delete buttons follow the
 * list size. Toggles report the choice through SetSelectedIndex, Ok stores it as the active player
 * and saves, and Delete opens a confirmation naming the selected player.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formPlayers : MonoBehaviour
{
    public Button btDelete;
    public Button btNew;
    public TextMeshProUGUI deleteplayertext;
    public Dialog dialogDeletePlayer;
    public List<Toggle> PlayersList = new List<Toggle>();
    public ToggleGroup ToggleGroup;
    /// <summary>
    /// Index into the saved player list; stays -1 until a non-empty list has been loaded.
    /// </summary>
    public int SelectedIndex = -1;
    
    public static formPlayers instance;
    private void Start()
    {
        instance = this;
    }

    private void OnEnable()
    {
        UpdatePlayerList();
    }

    public void UpdatePlayerList()
    {
        if (Main.main.SaveData.playerList.Count > 0) SelectedIndex = Main.main.SaveData.ActivePlayerIndex;
        // Switching off is allowed while every toggle is cleared and refilled, then forbidden at
        // the end so the group cannot be left with none on.
        ToggleGroup.allowSwitchOff = true;
        foreach (var item in PlayersList)
            item.isOn = false;

        // Index counts the next free slot from 1, while i walks players and slots together, so the
        // list must hold at most five players, matching btNew's limit.
        int Index = 1;
        int i = 0;
        foreach (var player in Main.main.SaveData.playerList)
        {
            Transform panel = PlayersList[i].transform;
            if (panel != null)
            {
                panel.transform.Find("PlayerName").GetComponent<TextMeshProUGUI>().text = " " + player.Name + " ";


                if (Main.main.Player != null)
                {
                    // Matching is by name, so if two players share a name, SelectedIndex ends on
                    // the later one.
                    if (player.Name == Main.main.Player.Name)
                    {
                        panel.GetComponent<Toggle>().isOn = true;
                        SelectedIndex = i;
                    }
                    else
                        panel.GetComponent<Toggle>().isOn = false;
                }


                panel.gameObject.GetComponent<Toggle>().interactable = true;
                panel.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
                Index++;
            }
            i++;
        }

        //no mais que num exista nessa tela
        for (; Index <= 5; Index++)
        {
            PlayersList[Index - 1].transform.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
            PlayersList[Index - 1].transform.gameObject.GetComponent<Toggle>().interactable = false;
            PlayersList[Index - 1].transform.gameObject.GetComponent<Toggle>().isOn = false;
        }

        UpdateButtonStates();

        ToggleGroup.allowSwitchOff = false;
    }

    private void UpdateButtonStates()
    {
        // New needs fewer than five players and Delete needs at least two, so the last player
        // cannot be removed.
        btNew.interactable = Main.main.SaveData.playerList.Count < 5;
        btDelete.interactable = Main.main.SaveData.playerList.Count > 1;

    }

    public void New()
    {
        Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer);
    }

    public void Ok()
    {
        Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
        Main.main.Save();
        Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    public void Delete()
    {
        // The localized text is a format string whose {0} receives the selected player's name.
        deleteplayertext.text = string.Format(LocalizationManager.GetTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].Name);
        Dialogs.ShowDialog(dialogDeletePlayer);
    }

    public void SetSelectedIndex(int index)
    {
        SelectedIndex = index;
        
    }
}
