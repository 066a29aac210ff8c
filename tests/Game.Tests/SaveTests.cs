/*
 * Each test starts the game through StartMain and inspects the save file in the Data folder. After
 * Main.Save, the test runs one Engine.Frame before checking the file on disk. A second StartMain
 * then shows what a fresh Main reads back from disk.
 */
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
    /// <summary>J1's save part: Main writes gamesave.sav as CLZF2 JSON and a fresh Main loads it back.</summary>
    public class SaveTests : PlayerTest
    {
        /// <summary>Starts the game as far as the splash scene, where Main lives.</summary>
        void StartMain()
        {
            Start();
            Do("wait 4");
        }

        [Fact]
        public void MainSavesThePlayerAndAFreshMainLoadsItBack()
        {
            StartMain();
            var player = new Player("Ann");
            player.SaveData.Coins = 120;
            player.SaveData.CurrentLevel = 7;
            Main.main.SaveData.playerList.Add(player);
            Main.main.SaveData.activePlayerIndex = 0;
            Main.main.SaveData.MusicVolume = 0.3f;
            Main.main.Save();
            // The file is checked only after this frame has run.
            Engine.Frame();

            // The file is decompressed first and then decoded as UTF-8 before the JSON is
            // searched.
            var json = Encoding.UTF8.GetString(CLZF2.Decompress(File.ReadAllBytes(Path.Combine(Data, "gamesave.sav"))));
            Assert.Contains("\"Name\":\"Ann\"", json);

            // A new start loads everything from disk, so these values prove the round trip and are
            // not leftovers in memory.
            StartMain();
            Assert.Equal("Ann", Main.main.Player.Name);
            Assert.Equal(120, Main.main.Player.SaveData.Coins);
            Assert.Equal(7, Main.main.Player.SaveData.CurrentLevel);
            Assert.Equal(0.3f, Main.main.SaveData.MusicVolume);
        }

        [Fact]
        public void PlainSaveSavIsReadWhenGameSaveIsMissing()
        {
            var save = new SaveData { activePlayerIndex = 0, SfxVolume = 0.2f };
            save.playerList.Add(new Player("Bo"));
            // This plain, uncompressed JSON is written before the game starts, so it is already
            // there when Main loads.
            File.WriteAllText(Path.Combine(Data, "save.sav"), JsonUtility.ToJson(save));

            StartMain();
            Assert.Equal("Bo", Main.main.Player.Name);
            Assert.Equal(0.2f, Main.main.SaveData.SfxVolume);
        }

        [Fact]
        public void NothingIsSavedWithoutPlayers()
        {
            StartMain();
            Main.main.Save();
            Engine.Frame();
            // With an empty playerList, Save followed by a frame leaves no gamesave.sav behind.
            Assert.False(File.Exists(Path.Combine(Data, "gamesave.sav")));
        }
    }
}
