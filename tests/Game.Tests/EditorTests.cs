/*
 * Tests the level editor from end to end. It paints each tool onto its own tab, sets goals and
 * limits, saves to numbered slots, reloads a slot and compares every tab, steps between levels,
 * and test-plays a level before returning to the editor. Tab and Tabs flatten the board's tab grid
 * into text, so a whole board can be compared before and after the save and load round trip.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job J13: the level editor of the designer build.</summary>
    public class EditorTests : PlayerTest
    {
        /// <summary>What a tab holds, but the colour of a plain token (chosen anew at each load).</summary>
        static string Tab(int c, int l)
        {
            // Tabs is indexed by column first and then row, the same order the "tap c l" commands
            // use.
            var t = Board.board.Tabs[c, l];
            // The Token check uses Unity's bool conversion, so an empty tab gives only the flag
            // part. Each flag carries a prefix, such as "gold1" or "nospawnTrue", so a Contains
            // check hits one field.
            return (t.Token ? t.Token.Info.TipoToken + " " + t.Token.PresoPattern : "") + $" gold{t.GoldTile} grass{t.Grass} in{t.PortalIN} out{t.PortalOUT}"
                + $" nospawn{t.NoSpawn} empty{t.Emptyatstart} lock{t.Locked} visible{t.Visible}";
        }

        /// <summary>
        /// Covers columns 0 to 14 and rows 0 to 11, with one line per tab, column by column. Two
        /// snapshots are equal only if every tab matches in order.
        /// </summary>
        static string Tabs() => string.Join("\n", from c in Enumerable.Range(0, 15) from l in Enumerable.Range(0, 12) select Tab(c, l));

        [Fact]
        public void TheEditorPaintsSavesLoadsMovesBetweenAndTestPlaysLevels()
        {
            // The --editor option starts the designer build, whose main menu has btLevelEditor.
            StartToMenu("--editor");
            NewPlayer("Ann");
            Assert.Contains("BoardEditor/labelLevelName: New", Do("click MainMenu/btLevelEditor", "wait 5", "show"));
            // Slot 2 first gets the empty new level. Loading slot 2 later checks that a level
            // without goals clears level 3's goal widgets.
            Do("click BoardEditor/SaveAs", "click formSave/Buttons/2", "wait 1");

            // Each tool on a tab of its own: the kind, obstacle or mark it leaves there.
            var paint = new (string tool, int c, int l, string holds)[]
            {
                ("Token", 2, 2, "Token None"), ("Rock", 3, 2, "Rock"), ("StoneLava", 4, 2, "StoneLava"), ("Box", 5, 2, "Box"),
                ("Metal", 6, 2, "Metal"), ("Imp", 7, 2, "Imp"), ("Earth", 8, 2, "Earth "), ("EarthGoldNugget", 9, 2, "EarthGoldNugget"),
                ("Earth_TNTBarrel", 10, 2, "EarthTNTBarrel"), ("Earth_Dynamite", 11, 2, "EarthDynamite"), ("Earth_Bomb", 12, 2, "EarthBomb"),
                ("Ice", 2, 3, "Token Ice"), ("Chain", 3, 3, "Token Chain"), ("PowerUp_Dynamite", 4, 3, "BoardPowerUp_Dynamite"),
                ("PowerUp_TNTBarrel", 5, 3, "BoardPowerUp_TNTBarrel"), ("PowerUp_Bomb", 6, 3, "BoardPowerUp_Bomb"), ("Gold", 7, 3, "gold1"),
                ("Grass", 8, 3, "grassTrue"), ("PortalIN", 9, 3, "in1"), ("PortalOUT", 10, 3, "out1"), ("NoSpawn", 11, 3, "nospawnTrue"),
                ("EmptyAtStart", 12, 3, "emptyTrue"), ("Key", 2, 5, "Key1"), ("Key", 3, 5, "Key2"), ("Key", 4, 5, "Key3"), ("Key", 5, 5, "Key4"),
                ("Lock", 2, 6, "Lock1"), ("Lock", 3, 6, "Lock2"), ("Lock", 4, 6, "Lock3"), ("Lock", 5, 6, "Lock4"), ("Bigrock", 10, 8, "Token BigRock"),
            };
            // Each entry takes one tool click and one tap, and its expected text must appear in
            // that tab's dump. "Earth " ends with a space so that it does not match
            // EarthGoldNugget and the like. Four taps with the Key tool are expected to read Key1
            // to Key4 in turn.
            foreach (var (tool, c, l, holds) in paint)
            {
                Do("click Tools/" + tool, $"tap {c} {l}");
                Assert.Contains(holds, Tab(c, l));
            }
            Do("click EditorLevelItems/Content/btLevelItem[2]", "tap 9 5", "click EditorLevelItems/Content/btLevelItem[3]", "tap 10 5", "click EditorLevelItems/Content/btLevelItem[4]", "tap 11 5");
            // Level item 1 goes on 7,5. Alpha2 after CreateTab on 8,6 must leave "lock2" there. A
            // right tap marks 12,10 invisible, and a right tap with the Box tool clears the Metal
            // painted on 6,2.
            Do("click EditorLevelItems/Content/btLevelItem[1]", "tap 7 5", "click Tools/CreateTab", "tap 8 6", "key Alpha2", "tap 12 10 right", "click Tools/Box", "tap 6 2 right");
            Assert.StartsWith("LevelItem", Tab(7, 5));
            // The big rock painted on 10,8 also shows up on tab 9,7 as Bigrock_01.
            Assert.Contains("Bigrock_01", Tab(9, 7));
            Assert.Contains("lock2", Tab(8, 6));
            Assert.Contains("visibleFalse", Tab(12, 10));
            Assert.DoesNotContain("Metal", Tab(6, 2));

            // The goal clicks net one each. For example, Token1 goes 0 +1 +1 −1 to give "x 1", and
            // Box gets a single Plus.
            var screen = Do("click EditorBoardGoals/Box/Plus", "click EditorBoardGoals/Token1/Plus", "click EditorBoardGoals/Token1/Plus", "click EditorBoardGoals/Token1/Minus",
                "click BoardEditor/MoreMovimentsLimit", "click BoardEditor/LessTime", "click BoardEditor/NextBackground", "click BoardEditor/MoreLevelItems", "wait 0.1", "show");
            foreach (var label in new[] { "Box/labelQtde: x 1", "Token1/labelQtde: x 1", "labelMovimentsLimitValue: 101", "labelTimeLimitValue: 119", "labelBackground: 2", "labelMaxLevelItems: 5" })
                Assert.Contains(label, screen);

            Do("click BoardEditor/SaveAs", "click formSave/Buttons/3", "wait 1");
            // The save lands in the temp data folder under levels, with the name this slot is
            // expected to produce.
            Assert.True(File.Exists(Path.Combine(Data, "levels", "003Casual.bytes")));
            // The tabs and tokens are snapshotted before New clears the board, so the reload of
            // slot 3 is compared with the board as it was saved.
            var saved = Tabs();
            var tokens = Board.board.Info.AvailableTokens.ToList();
            Assert.Contains("labelLevelName: New", Do("click BoardEditor/btNew", "wait 1", "show"));
            var loaded = Do("click BoardEditor/Load", "click formLoad/Buttons/3", "wait 1", "show");
            Assert.Equal(saved, Tabs());
            Assert.Equal(tokens, Board.board.Info.AvailableTokens);
            foreach (var label in new[] { "labelLevelName: 3", "Box/labelQtde: x 1", "Token1/labelQtde: x 1", "labelMovimentsLimitValue: 101", "labelBackground: 2" })
                Assert.Contains(label, loaded);
            // Level 2 has no goals: none of level 3's stays on the widgets.
            Assert.Contains("Token1/labelQtde: x 0", Do("click BoardEditor/Load", "click formLoad/Buttons/2", "wait 1", "show"));
            // Slot 3 is reloaded so the next SaveAs copies that level into slot 4.
            Do("click BoardEditor/Load", "click formLoad/Buttons/3", "wait 1");

            Do("click BoardEditor/SaveAs", "click formSave/Buttons/4", "wait 1");
            // From 4, btPrior goes to 3 and btNext returns to 4.
            Assert.Contains("labelLevelName: 3", Do("click BoardEditor/btPrior", "wait 1", "show"));
            Assert.Contains("labelLevelName: 4", Do("click BoardEditor/btNext", "wait 1", "show"));

            Assert.Contains("CameraLevel/LevelUI/labelLevel: 4", Do("click BoardEditor/Play", "wait 8", "show"));
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
            // The test play must be running with three goals on the level UI.
            Assert.Equal(3, LevelUI.instance.LevelGoals.Goals.Count);
            Assert.Contains("BoardEditor/labelLevelName: 4", Do("click LevelUI/btBackToEditor", "wait 4", "show"));
            // btBackToEditor returns to the editor with EditorMode set again.
            Assert.True(Board.board.EditorMode);
        }
    }
}
