/*
 * Level-item palette of the editor. EditorLevelItems builds one toggle button per configured
 * sprite and slides the panel in and out. Each EditorLevelItem keeps the board's level-item record
 * for its sprite in step with the board. On every physics tick an item counts how many placed
 * level items use its sprite and stores that count on the record; the save code uses the count to
 * decide which items to keep. Click makes the item's sprite the editor's active placement.
 */
using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItem : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelToAppear;
    public BoardLevelItem item;
    public int QtdeInLevel;

    void FixedUpdate()
    {
        // The record is looked up by sprite name on each tick; when there is no sprite, the
        // previous record stays.
        if (Image.sprite)
            item = Board.board.GoalsLevelItems.GetItem(Image.sprite.name);
        QtdeInLevel = 0;
        for (int i = 0; i < Board.board.AnimalsItemsList.Count; i++)
        {
            // Counts by sprite-name match; e.g. three placed items that use this sprite give
            // QtdeInLevel 3 and show the label.
            if (Board.board.AnimalsItemsList[i].ItemSprite.sprite.name == Image.sprite.name) QtdeInLevel++;
        }
        labelLevel.text = QtdeInLevel.ToString();
        labelLevel.gameObject.SetActive(QtdeInLevel > 0);
        item.QtdeInLevel = QtdeInLevel;

        labelToAppear.text = item.Qtde.ToString();
        labelToAppear.gameObject.SetActive(item.Qtde > 0);
    }

    public void Click()
    {
        // Switches the editor to level-item placement and sets which sprite is placed.
        BoardEditor.instance.ActiveOperation = EditorOperation.LevelItem;
        BoardEditor.instance.ActiveLevelItem = Image.sprite;
    }

    public void Plus()
    {
        item.Qtde++;
    }

    public void Minus()
    {
        item.Qtde--;
        if (item.Qtde < 0) item.Qtde = 0;
    }
}

public class EditorLevelItems : MonoBehaviour
{
    public GameObject Prefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public List<Sprite> Sprites = new List<Sprite>();
    public static EditorLevelItems instance;
    public bool Visible = true;
    public List<EditorLevelItem> LevelItems = new List<EditorLevelItem>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        gameObject.SetActive(true);
        Visible = false;
        var posx = -68;
        var posy = -28;
        foreach (var s in Sprites)
        {
            var obj = Instantiate(
                Prefab,
                Content.transform
                );
            obj.name = "btLevelItem";
            obj.GetComponent<EditorLevelItem>().Image.sprite = s;
            obj.GetComponent<Toggle>().group = ToggleGroup;
            // Buttons keep the order of Sprites, and all of them join one toggle group, so at most
            // one is selected.
            LevelItems.Add(obj.GetComponent<EditorLevelItem>());

            if (posx == -68)
                posx = 71;
            else
            {
                posy -= 45;
                posx = -68;
            }
        }
    }

    /// <summary>
    /// The Visible flag guards the relative 500-unit slide, so repeated Show or Hide calls don't
    /// push the panel further. Start marks the panel as hidden.
    /// </summary>
    public void Show()
    {
        if (!Visible)
            transform.DOLocalMoveX(500, 0.5f).SetRelative().SetEase(Ease.OutBack);
        Visible = true;
    }

    public void Hide()
    {
        if (Visible)
            transform.DOLocalMoveX(-500, 0.5f).SetRelative().SetEase(Ease.InBack);
        Visible = false;
    }
}
