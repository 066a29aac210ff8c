/*
 * Level picker for saving. Awake makes sure the levels folder exists and builds buttons for levels
 * 1 to 130 in the casual and expert lists, and every enable rescans the folder and recolors them.
 * Buttons are never hidden here, so any slot can be chosen; colour alone marks the current level
 * (yellow), a slot that already has a file (blue) and an empty slot (black).
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour
{
    public RectTransform Buttons;
    public RectTransform ButtonsExpert;

    [Header("Runtime")]
    public string levelsdirectory;
    public string[] filesindirectory;

    void Awake()
    {
        levelsdirectory = Path.Combine(Main.main.SaveFolder, "levels/");
        if (!Directory.Exists(levelsdirectory))
            Directory.CreateDirectory(levelsdirectory);

        for (int i = 1; i <= 130; i++)
        {
            CreateGameButton(i, Difficulty.Casual);
            CreateGameButton(i, Difficulty.Expert);
        }
    }


    void OnEnable()
    {
        filesindirectory = Directory.GetFiles(levelsdirectory);
        // Only active buttons are restyled; this class never deactivates any.
        foreach (var button in Buttons.GetComponentsInChildren<ButtonSaveLoad>())
            UpdateButton(button);
        foreach (var button in ButtonsExpert.GetComponentsInChildren<ButtonSaveLoad>())
            UpdateButton(button);
    }

    void CreateGameButton(int levelnumber, Difficulty difficulty)
    {
        var pb = (GameObject)Instantiate(Resources.Load("btSaveLevel"));
        switch (difficulty)
        {
            case Difficulty.Casual:
                pb.transform.SetParent(Buttons.transform);
                break;
            case Difficulty.Expert:
                pb.transform.SetParent(ButtonsExpert.transform);
                break;
        }
        pb.name = string.Format("{0}", levelnumber);
        pb.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0}", levelnumber);
        pb.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        pb.GetComponent<ButtonSaveLoad>().LevelNumber = levelnumber;
        pb.GetComponent<ButtonSaveLoad>().Difficulty = difficulty;

        UpdateButton(pb.GetComponent<ButtonSaveLoad>());
    }

    public void UpdateButton(ButtonSaveLoad button)
    {
        // SetParent keeps world scale, so the local scale is reset to one on every update.
        button.GetComponent<RectTransform>().localScale = Vector3.one;
        var colors = button.GetComponent<Button>().colors;
        if (Board.board.Info.Level == button.LevelNumber && Board.board.Info.Difficulty == button.Difficulty)
        {
            colors.normalColor = Color.yellow;
        }
        else if (filesindirectory.Any(f => f == levelsdirectory + BoardSaveLoad.LevelNumberAsText(button.LevelNumber) + GameUtils.AsText(button.Difficulty) + ".bytes"))
        {
            colors.normalColor = Color.blue;
        }
        else
        {
            colors.normalColor = Color.black;
        }
        button.GetComponent<Button>().colors = colors;
    }
}
