/*
 * Tracks level goals by item name. Each entry holds a required count split into Qtde and
 * QtdeInLevel, plus a runtime completed count that is not serialized. GetItem finds an entry by
 * name or appends a new empty one, so it never returns null.
 */
using System.Collections.Generic;

[System.Serializable]
public class BoardLevelItem
{
    public string Item = "";
    public int Qtde = 0;
    public int QtdeInLevel = 0;

    [System.NonSerialized]
    public int QtdeCompleted = 0;

    public int QtdeTotal
    {
        get
        {
            return Qtde + QtdeInLevel;
        }
    }

    public bool Completed
    {
        get
        {
            return (QtdeCompleted >= Qtde + QtdeInLevel);
        }
    }
}

[System.Serializable]
public class BoardLevelItems
{
    public List<BoardLevelItem> Items = new List<BoardLevelItem>();


  


    public BoardLevelItem GetItem(string _ItemName)
    {
        foreach (var item in Items)
        {
            if (item.Item == _ItemName)
            {
                return item;
            }
        }


        var boardLevelItem = new BoardLevelItem() { Item = _ItemName };

        Items.Add(boardLevelItem);

        return boardLevelItem;
    }

    /// <summary>
    /// Compares QtdeCompleted only with Qtde, and an empty list counts as done; with Qtde 3,
    /// QtdeInLevel 2 and QtdeCompleted 3 this returns true while the item's own Completed is false.
    /// </summary>
    public bool Completed()
    {
        foreach (var item in Items)
        {
            if (item.QtdeCompleted < item.Qtde)
            {
                return false;
            }
        }

        return true;
    }
}
