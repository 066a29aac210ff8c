using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>The level editor of the designer build.</summary>
    public static partial class Scenes
    {
        /// <summary>The level items the editor places: a chest, and the items that unlock a power-up.</summary>
        static readonly string[] LevelItemSprites = { "chest_closed", "powerup_lighning", "powerup_shovel", "powerup_whirlwind" };

        /// <summary>
        /// The editor: the board in editor mode; under one root the editor with its tools (one
        /// button per operation), token and key toggles, goals, level items, load and save
        /// dialogs; and the level stack, hidden until a level is test-played.
        /// </summary>
        static void EditorScene()
        {
            var cameraLevel = Obj("CameraLevel", null, false);
            var board = BoardRoot(LevelStack(cameraLevel.transform, null));
            var root = Obj("Editor");
            var editor = Add<BoardEditor>("BoardEditor", root.transform);
            board.Editor = editor;
            board.EditorMode = true;
            editor.Board = board;
            editor.CameraLevel = cameraLevel;
            BoardPools("BoardItems", "BoardItemsEditor");

            var load = Dialog<EditorLoadLevel>("formLoad", root.transform);
            load.filesindirectory = new string[0];
            editor.formLoad = load.GetComponent<Dialog>();
            Closer(load);
            var save = Dialog<EditorSaveLevel>("formSave", root.transform);
            save.filesindirectory = new string[0];
            editor.formSave = save.GetComponent<Dialog>();
            Closer(save);
            editor.frameLog = Log(root.transform);

            Wire(editor, "SaveAs", "Load", "Play", "ShowHideAvailableTokens", "ShuffleTokens", "NextBackground", "PriorBackground",
                "MoreMovimentsLimit", "LessMoviments", "MoreTime", "LessTime", "MoreLevelItems", "LessLevelItems", "Logs");
            editor.btNew = Wire(editor, "btNew", editor.EditorNew).gameObject;
            editor.btNext = Wire(editor, "btNext", editor.NextLevel).gameObject;
            editor.btPrior = Wire(editor, "btPrior", editor.PriorLevel).gameObject;
            editor.btSave = Wire(editor, "btSave", editor.Save).gameObject;
            Toggle Key(int i) => Toggle("Key" + i, editor, null, _ => editor.SetActiveKeyLock());
            editor.Key1 = Key(1);
            editor.Key2 = Key(2);
            editor.Key3 = Key(3);
            editor.Key4 = Key(4);
            editor.AvailableTokens = Obj("AvailableTokens", editor);
            foreach (var name in Sprites.Tokens)
                Toggle(name, editor.AvailableTokens.transform, null, _ => editor.SetAvailableTokens())
                    .gameObject.AddComponent<Image>().sprite = Main.main.LevelSpriteAtlas.GetSprite(name);

            var tools = Obj("Tools", root.transform);
            foreach (var operation in Enum.GetValues<EditorOperation>())
                Add<BoardEditorButton>(operation.ToString(), tools.transform).EditorOperation = operation;

            editor.EditorLevelObjectives = Add<EditorBoardGoals>("EditorBoardGoals", root.transform);
            foreach (var type in Enum.GetValues<BoardGoalType>().Where(t => t != BoardGoalType.EmptyGoal))
            {
                var goal = Add<EditorBoardGoal>(type.ToString(), editor.EditorLevelObjectives);
                goal.Config = new EditorBoardGoalConfig { GoalType = type };
                Wire(goal, "Plus", "Minus");
            }

            var items = Add<EditorLevelItems>("EditorLevelItems", root.transform);
            items.Content = Add<RectTransform>("Content", items);
            items.ToggleGroup = Add<ToggleGroup>("ToggleGroup", items);
            items.Sprites.AddRange(LevelItemSprites.Select(Main.main.LevelSpriteAtlas.GetSprite));
            // Each item is a toggle that picks it as the LevelItem tool's item, with its own counts.
            items.Prefab = Engine.Asset(() =>
            {
                var item = Add<EditorLevelItem>("btLevelItem");
                item.gameObject.AddComponent<Toggle>().onValueChanged.AddPersistentListener(_ => item.Click());
                item.Image = Add<Image>("Image", item);
                Wire(item, "Plus", "Minus");
                return item.gameObject;
            });
        }
    }
}
