/*
 * Quit confirmation: one handler ends the application, the other only closes the dialog.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class formQuitGame : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CloseQuitGame()
    {
        Dialogs.CloseDialog(gameObject);
    }

}
