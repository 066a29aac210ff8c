/*
 * Tests playing levels from the aquarium: choosing a level in the book, a full play-through and
 * its saved result, running out of time or moves and buying more with diamonds, and the results
 * log with its CSV export. PlayerTest.Move picks moves from the board's own list of valid swaps,
 * ranked by a lambda. A test can therefore steer play toward finishing or toward spending moves.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class LevelTests : PlayerTest
    {
        /// <summary>Play in the aquarium; the tutorial's first question is answered "no more".</summary>
        string PlayLevel()
        {
            // The dump is taken before the help dialog is answered, so the goal labels of the
            // fresh level are in it.
            var start = Do("click AquariumUI/btPlay", "wait 6", "show");
            Do("click formHelp/btYesNo/DisableTutorial", "wait 1");
            return start;
        }

        /// <summary>Plays the level with the best swaps, golden tiles first, until it is completed (at most 40 moves).</summary>
        void PlayToTheEnd()
        {
            // Bigger matches rank higher, and a gold destination adds 5. A 3-match onto gold ranks
            // 8 and beats a plain 4-match at 4. The loop checks for formLevelCompleted before each
            // move and gives up after 40 moves.
            for (int i = 0; i < 40 && !Open("formLevelCompleted"); i++) Move(m => m.QtdeMatch + (m.Destino.GoldTile > 0 ? 5 : 0));
        }

        /// <summary>
        /// Matches the open modal dialogs by GameObject name.
        /// </summary>
        bool Open(string dialog) => Dialogs.Modals.Any(d => d.name == dialog);

        [Fact]
        public void J8_BookStartsAnUnlockedLevelOnly()
        {
            NewPlayerInAquarium();
            // Level2 is not yet unlocked, so the book stays open and no level starts.
            Do("click AquariumUI/btBook", "click Level2", "wait 1");
            Assert.True(Open("frameBook"));
            Do("click Level1", "wait 6");
            Assert.Equal(1, Main.main.Player.SaveData.CurrentLevel);
            Assert.NotNull(GamePlayer.Find("CameraLevel/LevelUI"));
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);

            Do("click formHelp/btYesNo/DisableTutorial", "wait 1");
            Move(m => m.QtdeMatch);
            // Opening and closing the level menu between the two moves must not lose either move
            // from the count.
            Do("click LevelUI/Menu", "click formMenu/Close");
            Move(m => m.QtdeMatch);
            Assert.Equal(2, Board.board.Statistics.Movements);
            Do("click LevelUI/btBook", "key Escape", "wait 1");
            Assert.False(Open("frameBook"));
            // Starting Level1 again from the book begins afresh, with the move count back at 0.
            Do("click LevelUI/btBook", "click frameBook/Tab1", "click Level1", "wait 8");
            Assert.Equal(0, Board.board.Statistics.Movements);
        }

        [Fact]
        public void J9_LevelIsPlayedToTheEnd_ResultKeptAndNextLevelUnlocked()
        {
            NewPlayerInAquarium();
            var start = PlayLevel();
            Assert.Contains("LevelGoal(Clone)/labelQtde: 10", start);
            Assert.Contains(" Box ", start);
            // After ten idle seconds the dump has a hint line.
            Assert.Contains("\nhint: ", Do("wait 10", "show"));

            Move(m => m.QtdeMatch);
            Assert.Equal(1, Board.board.Statistics.Movements);
            Assert.True(Board.board.Statistics.Score > 0);
            PlayToTheEnd();
            var done = Do("wait 6", "show");
            Assert.Contains("dialogs: formLevelCompleted", done);
            // The dialog's move label must match the statistic taken when the level was completed.
            Assert.Contains("formLevelCompleted/lbMovements: " + Board.board.Statistics.MovementsOnLevelCompleted, done);

            Do("click formLevelCompleted/btContinue", "wait 5");
            Assert.NotNull(GamePlayer.Find("AquariumUI/btPlay"));
            // Continuing back to the aquarium unlocks level 2. The restart below checks that level
            // 1 is saved as completed and that level 2 is current.
            Assert.Equal(2, Main.main.Player.SaveData.UnlockedLevel);
            Start();
            Do("wait 4", "click SplashScreen/MainMenu", "wait 4");
            Assert.True(Main.main.Player.LevelInfo(1).Completed);
            Assert.Equal(2, Main.main.Player.SaveData.CurrentLevel);
        }

        [Fact]
        public void J10_TimeRunsOut_MoreTimeForDiamondsOrGiveUp()
        {
            StartToMenu("--debug");
            // The player is created in Timed mode, which gives the level a clock.
            Do("type formCreatePlayer/edName Ann", "click formCreatePlayer/btOk", "click formGameMode/Timed", "click formGameMode/Ok", "click formDifficulty/Ok", "wait 1");
            ToAquarium();
            PlayLevel();
            Move(m => m.QtdeMatch);
            // 150 seconds of waiting runs the clock out.
            Do("wait 150");
            Assert.True(Open("formOutOfTime"));
            // Without diamonds, Buy shows NeedMoreDiamonds and leaves the out-of-time dialog open.
            Do("click formOutOfTime/Buy", "wait 1");
            Assert.NotNull(GamePlayer.Find("formOutOfTime/NeedMoreDiamonds"));
            Assert.True(Open("formOutOfTime"));

            // The D cheat gives 100 diamonds, as MenuTests checks. Buying more time leaves 80, so
            // 20 are spent.
            Do("key D", "click formOutOfTime/Buy", "wait 2");
            Assert.False(Open("formOutOfTime"));
            Assert.Equal(80, Main.main.Player.SaveData.Diamonds);
            // The bought time outlasts 25 more seconds but is gone 10 seconds later. RestartLevel
            // then resets the move count.
            Do("wait 25");
            Assert.False(Open("formOutOfTime"));
            Do("wait 10", "click formOutOfTime/RestartLevel", "wait 6");
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
            Assert.Equal(0, Board.board.Statistics.Movements);
        }

        [Fact]
        public void J10_MovesRunOut_FiveMoreForDiamonds()
        {
            NewPlayerInAquarium("--debug");
            PlayLevel();
            // The negated rank picks the smallest match and avoids gold, so moves are spent
            // without finishing. The loop stops at 50 moves or when formOutOfMoves opens.
            for (int i = 0; i < 50 && !Open("formOutOfMoves"); i++) Move(m => -m.QtdeMatch - (m.Destino.GoldTile > 0 ? 5 : 0));
            Assert.True(Open("formOutOfMoves"));
            // The dialog opens exactly when the 40th move is made.
            Assert.Equal(40, Board.board.Statistics.Movements);
            Do("key D", "click formOutOfMoves/Buy", "wait 2");
            Assert.False(Open("formOutOfMoves"));
            // Buying adds five moves: the limit goes from 40 to 45. One more move is then
            // accepted, bringing the count to 41.
            Assert.Equal(45, Board.board.Info.MovementsLimit);
            Move(m => -m.QtdeMatch);
            Assert.Equal(41, Board.board.Statistics.Movements);
        }

        [Fact]
        public void J14_CompletedLevelIsLoggedListedAndExported()
        {
            // The --logs option makes the finished level show up in frameBook's log page.
            NewPlayerInAquarium("--logs");
            PlayLevel();
            PlayToTheEnd();
            Do("wait 6", "click formLevelCompleted/btContinue", "wait 5", "click AquariumUI/btBook", "click frameBook/btLogs", "wait 1");
            var log = GamePlayer.Find("frameLog/LogValues/labelLogs").GetComponent<TMPro.TMP_Text>().text;
            Assert.Contains("Ann", log);
            Assert.Contains("1/1", Do("show"));
            Do("click frameLog/AllLevels", "wait 1", "click btExportExcel");
            var csv = System.IO.File.ReadAllLines(System.IO.Path.Combine(Data, "logs.csv"));
            // The export writes two lines to logs.csv in the data folder, and the second one names
            // the player.
            Assert.Equal(2, csv.Length);
            Assert.Contains("Ann", csv[1]);
        }
    }
}
