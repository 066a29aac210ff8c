/*
 * Tests the main menu through the shared harness: first start, the welcome from an existing save,
 * creating, choosing and deleting players, options with Ok and Cancel, quitting, credits, and the
 * debug-only cheat and build-info keys. SaveWith writes a plain JSON save.sav before the start, so
 * a test begins with known players. SavedJson reads back gamesave.sav, which is stored
 * CLZF2-compressed, to check what the game persisted.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J1-J5 and J15: start-up, players, options, quit, extras, keys and cheats.</summary>
    public class MenuTests : PlayerTest
    {
        /// <summary>A plain-JSON save.sav with these players, the first one active.</summary>
        void SaveWith(params string[] names)
        {
            // Index 0 makes the first name passed the active player.
            var save = new SaveData { activePlayerIndex = 0 };
            foreach (var name in names) save.playerList.Add(new Player(name));
            // JsonUtility gives the plain JSON form. The tests seed save.sav and read results from
            // gamesave.sav.
            File.WriteAllText(Path.Combine(Data, "save.sav"), JsonUtility.ToJson(save));
        }

        /// <summary>
        /// Decompresses the whole file and decodes it as UTF-8, so Contains can search the JSON
        /// text.
        /// </summary>
        string SavedJson() => Encoding.UTF8.GetString(CLZF2.Decompress(File.ReadAllBytes(Path.Combine(Data, "gamesave.sav"))));

        [Fact]
        public void FirstStartReachesTheMenuWithTheCreatePlayerDialog()
        {
            var screen = StartToMenu();
            Assert.Contains("scene: mainmenu", screen);
            Assert.Contains("dialogs: formCreatePlayer", screen);
            // With no player yet, Cancel is disabled, so the first start cannot skip creating a
            // player.
            Assert.False(GamePlayer.Find("formCreatePlayer/btCancel").GetComponent<Button>().interactable);
        }

        [Fact]
        public void StartWithASaveWelcomesTheActivePlayer()
        {
            SaveWith("Ann");
            var screen = StartToMenu();
            Assert.Contains("MainMenu/labelPlayer: Welcome, Ann!", screen);
            // Stripping \r makes "dialogs: \n" match whether or not the dump uses CRLF line
            // endings.
            Assert.Contains("dialogs: \n", screen.Replace("\r", ""));
        }

        [Fact]
        public void NewPlayerIsCheckedAddedSavedAndGetsModeAndDifficulty()
        {
            StartToMenu();
            // An empty name is refused with an error dialog, and Escape then closes it.
            Assert.Contains("formError/labelError: Please type a name for the player.", Do("click formCreatePlayer/btOk", "show"));
            Do("key Escape");
            NewPlayer("Ann");
            Assert.Equal("Ann", Main.main.Player.Name);
            Assert.Contains("\"Name\":\"Ann\"", SavedJson());
            Assert.Equal(Difficulty.Casual, Main.main.Player.SaveData.Difficulty);

            Do("click MainMenu/Players", "click formPlayers/btNew");
            // A second player with an existing name is refused.
            Assert.Contains("A player named Ann already exists.", Do("type formCreatePlayer/edName Ann", "click formCreatePlayer/btOk", "show"));
            // Escape closes the error and Cancel closes the create dialog, leaving only
            // formPlayers open.
            Assert.Contains("dialogs: formPlayers\n", Do("key Escape", "click formCreatePlayer/btCancel", "wait 1", "show"));
            Do("click formPlayers/btNew");
            var screen = Do("type formCreatePlayer/edName Bo", "click formCreatePlayer/btOk", "show");
            // The dump's first line is the scene and its second is the dialog list. Index 1
            // therefore checks that the game-mode dialog follows at once.
            Assert.Contains("formGameMode", screen.Split('\n')[1]);
            Assert.Equal("Bo", Main.main.Player.Name);
            Do("click formGameMode/Timed", "click formGameMode/Ok", "click formDifficulty/Expert", "click formDifficulty/Ok");
            Assert.Equal(GameMode.gmTimed, Main.main.Player.SaveData.GameMode);
            Assert.Equal(Difficulty.Expert, Main.main.Player.SaveData.Difficulty);

            Do("click MainMenu/Players", "click formPlayers/btNew", "type formCreatePlayer/edName Cy", "click formCreatePlayer/btOk");
            // Choosing Relaxed and pressing Ok is all it takes. The difficulty stays Casual, and
            // no difficulty click is made.
            Do("click formGameMode/Relaxed", "click formGameMode/Ok");
            Assert.Equal(Difficulty.Casual, Main.main.Player.SaveData.Difficulty);
            Assert.Equal(GameMode.gmRelaxed, Main.main.Player.SaveData.GameMode);
        }

        [Fact]
        public void PlayersAreSelectedAndDeletedWithinTheirLimits()
        {
            SaveWith("Ann", "Bo", "Cy", "Dee");
            StartToMenu();
            // Deleting Player4 while the first player is active leaves that player active.
            Do("click MainMenu/Players", "click formPlayers/Player4", "click formPlayers/btDelete", "click formDeletePlayer/DeletePlayerOk", "click formPlayers/Ok", "wait 1");
            Assert.Equal("Ann", Main.main.Player.Name);
            Do("click MainMenu/Players", "click formPlayers/Player2", "click formPlayers/Ok", "wait 1");
            Assert.Equal("Bo", Main.main.Player.Name);
            // Choosing Player2 is saved as activePlayerIndex 1.
            Assert.Contains("\"activePlayerIndex\":1", SavedJson());

            // Delete without choosing a row targets the active player, as the confirmation text
            // shows.
            var screen = Do("click MainMenu/Players", "click formPlayers/btDelete", "show");
            Assert.Contains("formDeletePlayer/deleteplayertext: Delete the player Bo?", screen);
            Do("click formDeletePlayer/DeletePlayerOk", "wait 1");
            // The remaining players keep their order after the active one is deleted.
            Assert.Equal(new[] { "Ann", "Cy" }, Main.main.SaveData.playerList.Select(p => p.Name));

            // Once one player is left, Delete is disabled while New stays enabled.
            Do("click formPlayers/Player1", "click formPlayers/btDelete", "click formDeletePlayer/DeletePlayerOk", "wait 1");
            Assert.False(GamePlayer.Find("formPlayers/btDelete").GetComponent<Button>().interactable);
            Assert.True(GamePlayer.Find("formPlayers/btNew").GetComponent<Button>().interactable);
        }

        [Fact]
        public void NewIsOffWithFivePlayers()
        {
            // With five players saved, New is disabled.
            SaveWith("A", "B", "C", "D", "E");
            StartToMenu();
            Do("click MainMenu/Players");
            Assert.False(GamePlayer.Find("formPlayers/btNew").GetComponent<Button>().interactable);
        }

        [Fact]
        public void OptionsApplyAtOnceOkSavesAndCancelRestores()
        {
            SaveWith("Ann");
            StartToMenu();
            // Each change applies at once, before Ok. Volume 0.25 is read back, full screen turns
            // off, the custom cursor turns off so the system cursor is visible, and ShowHelp is
            // false.
            Do("click MainMenu/ShowOptions", "set formOptions/SFXVolume 0.25", "set formOptions/MusicVolume 0.5",
               "click formOptions/cbFullScreen", "click formOptions/cbCustomCursor", "click formOptions/cbShowHelp",
               "click formOptions/cbMatchHint", "click formOptions/cbTimed", "click formOptions/cbExpert");
            Assert.Equal(0.25f, Main.main.SaveData.SfxVolume);
            Assert.False(Screen.fullScreen);
            Assert.True(Cursor.visible);
            Assert.False(Main.main.Player.SaveData.ShowHelp);
            Do("click formOptions/Ok", "wait 1");
            var json = SavedJson();
            Assert.Contains("\"SfxVolume\":0.25", json);
            Assert.Contains("\"MatchHint\":false", json);
            Assert.Equal(GameMode.gmTimed, Main.main.Player.SaveData.GameMode);
            Assert.Equal(Difficulty.Expert, Main.main.Player.SaveData.Difficulty);

            // Cancel restores the values from before the dialog opened. That covers the volume,
            // full screen, cursor, mode and difficulty changed here.
            Do("click MainMenu/ShowOptions", "set formOptions/SFXVolume 0.9", "click formOptions/cbFullScreen",
               "click formOptions/cbCustomCursor", "click formOptions/cbRelaxed", "click formOptions/cbCasual", "click formOptions/Cancel", "wait 1");
            Assert.Equal(0.25f, Main.main.SaveData.SfxVolume);
            Assert.False(Main.main.SaveData.FullScreen);
            Assert.False(Main.main.SaveData.CustomCursor);
            Assert.Equal(GameMode.gmTimed, Main.main.Player.SaveData.GameMode);
            Assert.Equal(Difficulty.Expert, Main.main.Player.SaveData.Difficulty);
        }

        [Fact]
        public void QuitExtrasCreditsAndTheDialogKeys()
        {
            SaveWith("Ann");
            StartToMenu();
            Assert.Contains("dialogs: formQuitGame", Do("click MainMenu/QuitGame", "show"));
            // Escape closes the quit dialog, and Return confirms it when it is open again.
            Assert.Contains("dialogs: \n", Do("key Escape", "wait 1", "show").Replace("\r", ""));
            Do("click MainMenu/QuitGame", "key Return");
            Assert.True(Application.QuitRequested);

            Assert.Contains("scene: credits", Do("click MainMenu/Extras", "click formExtras/Credits", "wait 5", "show"));
            Assert.Contains("scene: mainmenu", Do("wait 25", "show"));
            // A click on Credits ends them early. The same MainMenu instance must still be there
            // after the return.
            Do("click MainMenu/Extras", "click formExtras/Credits", "wait 5", "click Credits", "wait 5");
            var menu = MainMenu.instance;
            Assert.Contains("scene: mainmenu", Do("wait 20", "show"));
            Assert.True(menu == MainMenu.instance);
        }

        [Fact]
        public void DebugCheatsAndTheBuildInfoKeys()
        {
            SaveWith("Ann");
            StartToMenu("--debug");
            Do("key G", "key D");
            Assert.Equal(1000, Main.main.Player.SaveData.Coins);
            Assert.Equal(100, Main.main.Player.SaveData.Diamonds);
            Do("key F5");
            // F5 sets the time scale to 5. After F5 again and then F4, it reads 0.1.
            Assert.Equal(5, Time.timeScale);
            Do("key F5", "key F4");
            Assert.Equal(0.1f, Time.timeScale);
            Do("key F4");
            var menu = MainMenu.instance;
            // Unity's == reports the old menu as destroyed once F12 has reloaded it, and a new
            // instance exists.
            Do("key F12", "wait 1");
            Assert.True(menu == null && MainMenu.instance != null);
            Assert.Contains("Main/BuildInfo/BuildVersion: Save Folder", Do("key LeftControl+LeftAlt+V", "show"));
            Do("key LeftControl+LeftAlt+S");
            // Ctrl+Alt+S opens the save folder, which is the test's Data folder because Start
            // passes --data.
            Assert.Equal(Data, Application.LastOpenedURL);
        }

        [Fact]
        public void CheatsAreOffInTheShippedBuild()
        {
            SaveWith("Ann");
            StartToMenu();
            // Without --debug, G and F5 change nothing: coins stay 0 and the time scale stays 1.
            Do("key G", "key F5");
            Assert.Equal(0, Main.main.Player.SaveData.Coins);
            Assert.Equal(1, Time.timeScale);
        }
    }
}
