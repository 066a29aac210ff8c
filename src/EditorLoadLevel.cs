/*
 * Level picker for loading. On Awake it makes sure the levels folder exists and builds a button
 * for each of levels 1 to 150 in both the casual and the expert list. Each time the picker is
 * enabled it rescans the folder and restyles every button: the level now on the board is yellow, a
 * level with a saved file is blue, and a level without one is hidden.
 */
using NaughtyAttributes;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour
{
    public RectTransform Buttons;
    public RectTransform ButtonsExpert;

    public Sprite base_blue;
    public Sprite base_yellow;
    public Sprite base_black;

    [Header("Runtime")]
    public string levelsdirectory;
    public string[] filesindirectory;

    void Awake()
    {
        levelsdirectory = Path.Combine(Main.main.SaveFolder, "levels/");
        if (!Directory.Exists(levelsdirectory))
            Directory.CreateDirectory(levelsdirectory);

        for (int i = 1; i <= 150; i++)
        {
            CreateGameButton(i, Difficulty.Casual);
            CreateGameButton(i, Difficulty.Expert);
        }
    }

    void OnEnable()
    {
        filesindirectory = Directory.GetFiles(levelsdirectory);
        // Inactive buttons are included, so a level hidden earlier shows again once its file
        // exists.
        foreach (var button in Buttons.GetComponentsInChildren<ButtonSaveLoad>(true))
            UpdateButton(button);
        foreach (var button in ButtonsExpert.GetComponentsInChildren<ButtonSaveLoad>(true))
            UpdateButton(button);
    }

    void CreateGameButton(int levelnumber, Difficulty difficulty)
    {
        var pb = (GameObject)Instantiate(Resources.Load("btLoadLevel"));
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
        // SetParent keeps world placement, so the button is moved back to the parent's anchor
        // here, and UpdateButton resets its scale.
        pb.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        pb.GetComponent<ButtonSaveLoad>().LevelNumber = levelnumber;
        pb.GetComponent<ButtonSaveLoad>().Difficulty = difficulty;
        UpdateButton(pb.GetComponent<ButtonSaveLoad>());
    }
    public void UpdateButton(ButtonSaveLoad button)
    {
        button.gameObject.SetActive(true);
        button.GetComponent<RectTransform>().localScale = Vector3.one;
        var colors = button.GetComponent<Button>().colors;
        if (Board.board.Info.Level == button.LevelNumber && Board.board.Info.Difficulty == button.Difficulty)
        {
            button.GetComponent<Image>().sprite = base_yellow;
            colors.normalColor = Color.yellow;
        }
        else if (filesindirectory.Any(f => f == levelsdirectory + BoardSaveLoad.LevelNumberAsText(button.LevelNumber) + GameUtils.AsText(button.Difficulty) + ".bytes"))
        {
            button.GetComponent<Image>().sprite = base_blue;
            colors.normalColor = Color.blue;
        }
        else
        {
            button.gameObject.SetActive(false);
            button.GetComponent<Image>().sprite = base_black;
            colors.normalColor = Color.black;
        }
        button.GetComponent<Button>().colors = colors;
    }
}
