/*
 * Handles the create-player dialog. Ok rejects an empty name or one TemPlayer reports as existing,
 * adds the player and makes it active. It then swaps the players dialog for the game-mode dialog
 * and saves. OnEnable clears the field and focuses it on non-mobile platforms.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using DG.Tweening;

public class formCreatePlayer : MonoBehaviour
{
	public Button btOk;
	public Button btCancel;
	public TMPro.TMP_InputField edName;
    public int PosYMobile;
    public bool PosicaoMobile;

    public RectTransform Frame;

	// Use this for initialization
	void Start ()
	{
        // Slides the form to local Y 0 over 0.5 s.
        PosicaoMobile = false;

        transform.DOLocalMoveY(0, 0.5f);
    }

	public void Ok()
	{
		// Only the exact empty string is rejected, so a name of spaces passes.
		if (edName.text == "")
		{
			MainMenu.instance.formError.Show(LocalizationManager.GetTranslation("playernameblank"));
			return;
		}

		if (Main.main.SaveData.TemPlayer(edName.text))
		{
			MainMenu.instance.formError.Show(string.Format(LocalizationManager.GetTranslation("alreadyexists"), edName.text));
			return;
		}

		Main.main.SaveData.playerList.Add(new Player(edName.text));
		// The new player is appended, so its index is Count - 1.
		Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;


		// The players dialog is dropped from Dialogs.Modals and hidden directly rather than
		// through CloseDialog.
		Dialogs.Modals.Remove(MainMenu.instance.formPlayers);
		MainMenu.instance.formPlayers.gameObject.SetActive(false);


		Dialogs.CloseDialog(gameObject);
       

        Dialogs.ShowDialog(Main.main.formGameMode);

        

        Main.main.Save();		
	}

	void OnEnable()
	{
		// Cancel works only when a player already exists, so with no players one must be created.
		btCancel.interactable = Main.main.SaveData.playerList.Count > 0;					
		edName.text = "";				
        SetFocus();
	}

    public void SetFocus()
    {
        // Mobile gets no automatic focus; ShowKeyboard opens the touch keyboard explicitly
        // instead.
        if (!Application.isMobilePlatform)
        {
            edName.ActivateInputField();
            edName.Select();
        }
    }

	public void ShowKeyboard()
	{
		edName.Select();
		edName.ActivateInputField();
		TouchScreenKeyboard.Open(edName.text, TouchScreenKeyboardType.Default);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
