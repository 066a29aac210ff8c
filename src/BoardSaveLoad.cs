/*
 * Level persistence. A board is captured into a serializable snapshot of its info, configuration,
 * goals, level items and visible tiles, which is written as JSON, compressed with CLZF2 and stored
 * as a file. Loading reverses this: it reads a file from the save folder in editor mode or a
 * Resources text asset in the game, overwrites the singleton's fields, then pushes the data to the
 * board, rebuilds the tile grid from pooled objects and applies each saved tile. The singleton
 * carries the data both ways: Save fills it from the board, and Load fills it from disk before the
 * board is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI.Extensions;

[Serializable]
public class BoardTabSave
{
    public int Coluna;
    public int Linha;
    public bool EmptyAtStart;
    public bool NoSpawn;
    public string Token = "";
    public TabObstacle PresoPattern;
    public string Obstacle = "";
    public TipoToken TipoToken;
    public int TokenSpecial;
    public int TokenSpecial2;
    public int Locked;
    public bool Grass;
    public int PortalIN = -1;
    public int PortalOUT = -1;
    public bool TokenFixo = false;

    public BoardTabSave()
    { }

    public BoardTabSave(BoardTab _tab)
    {
        Linha = _tab.Linha;
        Coluna = _tab.Coluna;
        NoSpawn = _tab.NoSpawn;
        EmptyAtStart = _tab.Emptyatstart;
        TokenSpecial = _tab.GoldTile;
        Grass = _tab.Grass;
        Locked = _tab.Locked;
        PortalIN = _tab.PortalIN;
        PortalOUT = _tab.PortalOUT;

        // Token fields keep their defaults when the tile has no token. Token holds a sprite name:
        // the token sprite's name, replaced by the item sprite's name for level items.
        if (_tab.Token)
        {
            TipoToken = _tab.Token.Info.TipoToken;
            if (_tab.Token.tokenSprite.sprite)
                Token = _tab.Token.tokenSprite.sprite.name;
            if (TipoToken == TipoToken.LevelItem && _tab.Token.ItemSprite.sprite)
                Token = _tab.Token.ItemSprite.sprite.name;
            // An obstacle name is stored only when a pattern is set and its sprite exists.
            if (_tab.Token.Obstacle.sprite && _tab.Token.PresoPattern != TabObstacle.None)
                Obstacle = _tab.Token.Obstacle.sprite.name;
            PresoPattern = _tab.Token.PresoPattern;
            TokenFixo = _tab.Token.TokenFixo;
        }
    }

    public void Load(BoardTab _tab)
    {
        _tab.Linha = Linha;
        _tab.Coluna = Coluna;
        _tab.NoSpawn = NoSpawn;
        _tab.Emptyatstart = EmptyAtStart;
        _tab.Locked = Locked;
        _tab.PortalIN = PortalIN;
        _tab.PortalOUT = PortalOUT;
        _tab.GoldTile = TokenSpecial;
        _tab.Grass = Grass;
        // The token-related fields are not copied above; the whole save object is passed to Init
        // along with the board.
        _tab.Init(Board.board, this);
    }
}

public class BoardSaveLoad
{
    static BoardSaveLoad _instance;
    public static BoardSaveLoad Instance
    {
        // Created on first access; every caller shares this one instance and its fields.
        get { return _instance ?? (_instance = new BoardSaveLoad()); }
    }

    public List<BoardTabSave> BoardTabs;
    public List<EditorBoardGoalConfig> Goals;
    public BoardConfiguration Configuration;
    public BoardInfo Info;
    public BoardLevelItems LevelItems;

    [Header("Actions")]
    public Action OnLoaded;

    public void UpdateSaveData(Board board)
    {
        Info = board.Info;
        Configuration = board.Configuration;
        Goals = EditorBoardGoals.instance.Goals();
        LevelItems = new BoardLevelItems();
        // An item is kept only if it is a goal (Qtde above 0) or is placed on the board, and only
        // if the level atlas has its sprite; e.g. an item with Qtde 0 and none placed is dropped.
        LevelItems.Items.AddRange(board.GoalsLevelItems.Items.Where(li => (li.Qtde > 0 || li.QtdeInLevel > 0) && Main.main.LevelSpriteAtlas.GetSprite(li.Item) != null));
        BoardTabs = new List<BoardTabSave>();
        BoardTab[,] _tabs = board.Tabs;
        int upper1 = _tabs.GetUpperBound(0);
        int upper2 = _tabs.GetUpperBound(1);
        for (int w = _tabs.GetLowerBound(0); w <= upper1; w++)
        {
            for (int h = _tabs.GetLowerBound(1); h <= upper2; h++)
            {
                var tile = _tabs[w, h];
                // Hidden tiles are not written; on load they keep the default state of the fresh
                // grid.
                if (tile.Visible)
                    BoardTabs.Add(new BoardTabSave(tile));
            }
        }
    }

    public void Save(Board _board)
    {
        UpdateSaveData(_board);
        var fullname = LevelFileName(Info.Level, Info.Difficulty);
        // Serializes this instance's public fields, so UpdateSaveData must run first.
        var json = JsonUtility.ToJson(this);
        var bytes = Encoding.UTF8.GetBytes(json);
        bytes = CLZF2.Compress(bytes);

        File.WriteAllBytes(fullname, bytes);
    }

    public bool Load(int level, Difficulty difficulty, bool onlyLoadInfo = false, bool loadBackground = true)
    {
        var fullname = LevelFileName(level, difficulty);
        // Set before the file is read, so it changes even when the load fails.
        Main.main.Player.SaveData.CurrentLevel = level;
        byte[] bytes = null;
        // Editor builds read the compressed file from disk. The game reads the same bytes through
        // Resources, whose path has no extension.
        if (Board.board.EditorMode || Main.main.Config.LevelEditor)
        {
            if (!File.Exists(fullname))
                return false;

            bytes = File.ReadAllBytes(fullname);
            bytes = CLZF2.Decompress(bytes);
        }
        else
        {
            TextAsset file = Resources.Load(fullname, typeof(TextAsset)) as TextAsset;
            if (file != null)
            {
                bytes = file.bytes;
                bytes = CLZF2.Decompress(bytes);
            }
        }

        if (bytes == null)
        {
            Debug.Log("Could not load level " + fullname);
            return false;
        }
        // Overwrites this instance in place; fields missing from the JSON keep whatever the
        // previous save or load left.
        JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(bytes, 0, bytes.Length), this);

        // An info-only load stops here: the data sits on this instance and the board is untouched.
        if (onlyLoadInfo)
            return true;

        Board.board.Info = Info;
        Board.board.Configuration = Configuration;
        // Goals with Qtde 0 are dropped from the board; in the editor, UpdateGoalsAfterLoading
        // then gives those types fresh configs.
        Board.board.Goals = new List<EditorBoardGoalConfig>(Goals.Where(g => g.Qtde > 0));
        Board.board.GoalsLevelItems = LevelItems ?? new BoardLevelItems();
        // The requested difficulty overrides the stored one.
        Board.board.Info.Difficulty = difficulty;
        if (Board.board.EditorMode)
            EditorBoardGoals.instance.UpdateGoalsAfterLoading();
        FinishLoading(loadBackground);

        if (Board.board.EditorMode && Board.board.Editor)
            Board.board.Editor.LoadAvailableTokens();
        if (OnLoaded != null)
            OnLoaded();
        return true;
    }

    public void FinishLoading(bool loadBackground = true)
    {
        // The board must be cleared first, so the old grid's tabs and tokens go back to the pool
        // before new ones are spawned from it.
        ClearCurrentBoard();

        // The first index is Coluna and the second is Linha. Saved tiles must lie inside
        // TotalColunas by TotalLinhas, or the lookup below throws.
        Board.board.Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
        for (var x = 0; x <= Info.TotalColunas - 1; x++)
        {
            for (var y = 0; y <= Info.TotalLinhas - 1; y++)
            {
                var newTab = PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].Spawn("Tab", Board.board.transform)
                    .GetComponent<BoardTab>();
                newTab.Init(Board.board, x, y);
                Board.board.Tabs[x, y] = newTab;
            }
        }

        // Saved tiles are applied over the default grid, and borders are built only after every
        // tile is in its final state.
        foreach (var tabSave in BoardTabs)
        {
            var newTab = Board.board.Tabs[tabSave.Coluna, tabSave.Linha];
            tabSave.Load(newTab);

        }
        Board.board.CreateBorders();
        if (loadBackground)
            Board.board.LoadBackground();
    }

    public static void ClearCurrentBoard()
    {
        // Tabs is null before the first load; in that case only the token lists are cleaned.
        if (Board.board.Tabs != null)
        {
            for (var x = 0; x < Board.board.Tabs.GetLength(0); x++)
            {
                for (var y = 0; y < Board.board.Tabs.GetLength(1); y++)
                {
                    var tab = Board.board.Tabs[x, y];
                    // A tab's token is despawned only if the pool still counts it as spawned; the
                    // tab itself is despawned after it.
                    if (tab.Token)
                    {
                        tab.Token.gameObject.SetActive(true);
                        if (PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].IsSpawned(tab.Token.transform))
                            PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].Despawn(tab.Token.transform);
                        tab.Token = null;
                    }
                    PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].Despawn(tab.transform);
                }
            }
            Board.board.Tabs = null;
        }
        for (var i = 0; i < Board.board.TokenList.Count; i++)
        {
            var tk = Board.board.TokenList[i];
            if (tk != null)
            {
                if (PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].IsSpawned(tk.transform))
                    PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].Despawn(tk.transform);
            }
        }

        // Anything still spawned from the pool is returned, and then the board's lists are
        // emptied.
        PathologicalGames.PoolManager.Pools[Board.board.EditorMode ? "BoardItemsEditor" : "BoardItems"].DespawnAll();
        Board.board.TokenList.Clear();
        Board.board.ImpList.Clear();
        Board.board.AnimalsItemsList.Clear();
    }

    public string CurrentLevelNumberByText
    {
        get { return LevelNumberAsText(Info.Level); }
    }

    public static string LevelNumberAsText(int level)
    {
        // Pads to three digits: 7 gives 007, 42 gives 042, 150 stays 150, and 1234 keeps four
        // digits.
        return string.Format("{0}{1}", level < 10 ? "00" : level < 100 ? "0" : "", level);
    }

    public static string LevelFileName(int level, Difficulty difficulty)
    {
        // Game builds use a Resources-relative path without extension. The editor uses a path
        // under the save folder ending in .bytes, e.g. levels/ then 007, the difficulty text and
        // .bytes.
        if (!Board.board.EditorMode && !Main.main.Config.LevelEditor)
            return "levels/" + LevelNumberAsText(level) + GameUtils.AsText(difficulty);

        return Path.Combine(Main.main.SaveFolder, "levels/") + LevelNumberAsText(level) + GameUtils.AsText(difficulty) + ".bytes";
    }
}
