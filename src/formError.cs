/*
 * Puts the given message into its label and opens itself as a dialog.
 */
using TMPro;
using UnityEngine;

public class formError : MonoBehaviour
{

    public TextMeshProUGUI labelError;

    public void Show(string text)
    {
        labelError.text = text;
        Dialogs.ShowDialog(gameObject);
    }
}
