/*
 * Tests the aquarium scene through the shared harness. Each test starts the game on a fresh save
 * folder, drives it with clicks, keys and waits, and then checks on-screen text, the open dialogs
 * and the active player's save data. Two tests call Start again partway through and play back to
 * the aquarium. That proves what was saved is read on a new run.
 */
using TMPro;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class AquariumTests : PlayerTest
    {
        /// <summary>
        /// The null-conditional turns a missing dialog object into null instead of an exception, so
        /// a test can assert that the story box has closed.
        /// </summary>
        string Dialog() => GamePlayer.Find("AquariumDialog/labelDialogText")?.GetComponent<TMP_Text>().text;

        [Fact]
        public void J6_StoryShowsOnceAndIsSaved_MenuLeadsOn()
        {
            StartToMenu();
            NewPlayer("Ann");
            Do("click MainMenu/Play", "wait 5");
            Assert.Equal("Story, part 1.", Dialog());
            // After two clicks the second part must be fully revealed. The asserts below compare
            // maxVisibleCharacters with the text length, so a reveal still in progress would fail
            // them.
            Do("click AquariumDialog", "click AquariumDialog");
            var label = GamePlayer.Find("AquariumDialog/labelDialogText").GetComponent<TMP_Text>();
            Assert.Equal("Story, part 2.", label.text);
            Assert.Equal(label.text.Length, label.maxVisibleCharacters);
            Do("click AquariumDialog", "wait 2");
            Assert.Equal("Story, part 3.", Dialog());
            Do("click AquariumDialog", "wait 1");
            Assert.Null(Dialog());
            // The story's key is kept in the player's save. The restart at the end of this test
            // relies on that key.
            Assert.Contains("dialog1", Main.main.Player.SaveData.AquariumDialogs);

            // Viewing the sanctuary sets HideInterface, and one click on AquariumUI clears it
            // again.
            Do("click AquariumUI/Menu", "click formMemu/ViewSanctuarium", "wait 1");
            Assert.True(AquariumUI.instance.HideInterface);
            Do("click AquariumUI");
            Assert.False(AquariumUI.instance.HideInterface);
            // Do joins the output of every command, so the final "show" dump is what Contains
            // searches.
            Assert.Contains("dialogs: formMemu, formOptions", Do("click AquariumUI/Menu", "click formMemu/Options", "show"));
            Do("click formOptions/Ok", "click formMemu/MainMenu", "wait 5");

            // Start opens a new run on the same Data folder, so the save written above is loaded.
            // An empty dialog list after Play shows that the story is not played again.
            Start();
            var again = Do("wait 4", "click SplashScreen/MainMenu", "wait 4", "click MainMenu/Play", "wait 5", "show");
            Assert.Contains("scene: aquarium\ndialogs: \n", again);
        }

        [Fact]
        public void J7_ShopSellsWithCoins_RefusesLockedAndTooDear()
        {
            NewPlayerInAquarium("--debug");
            Do("click AquariumUI/btShop", "click slot_Goldfish 2");
            // No Info panel appears for the goldfish slot at this point.
            Assert.Null(GamePlayer.Find("frameShop/Info"));

            // With the debug cheat, G sets coins to 1000, as MenuTests checks. The witch statue
            // still shows Not enough coins, and the bought list stays empty.
            Do("key U", "key G", "click Tabs/Decoration", "click slot_WitchStatue 25", "wait 1");
            Assert.Contains("labelTitle: Witch statue", Do("show"));
            Assert.Contains("frameShop/Info/NotEnoughCoins: Not enough coins.", Do("click frameShop/Info/btBuy", "wait 0.5", "show"));
            Assert.Empty(Main.main.Player.SaveData.BoughtAquariumItems);
            // Escape and the shop's Close button must each leave no dialog open.
            Assert.Contains("dialogs: \n", Do("key Escape", "wait 1", "show"));
            Assert.Contains("dialogs: \n", Do("click AquariumUI/btShop", "click frameShop/Close", "wait 1", "show"));

            Do("click AquariumUI/btShop", "click slot_Clownfish 6", "wait 1", "click frameShop/Info/btBuy", "wait 0.2");
            // The bought clownfish shows in AquariumItems 0.2 seconds after Buy.
            Assert.NotNull(GamePlayer.Find("AquariumItems/Clownfish"));
            Assert.Equal(1000, Main.main.Player.SaveData.Coins);
            // Three seconds later the Coins label reads 700, the diamonds read 10, and the story
            // has moved on to part 8.
            var after = Do("wait 3", "show");
            Assert.Contains("AquariumUI/Coins: 700", after);
            Assert.Contains("AquariumUI/DiamondBar/Diamonds: 10", after);
            Assert.Contains("labelDialogText: Story, part 8.", after);
            // After the restart the purchase must come back from the save, both in the list and in
            // the scene.
            Start();
            Do("wait 4", "click SplashScreen/MainMenu", "wait 4", "click MainMenu/Play", "wait 5");
            Assert.Equal(new[] { "Clownfish" }, Main.main.Player.SaveData.BoughtAquariumItems);
            Assert.NotNull(GamePlayer.Find("AquariumItems/Clownfish"));
        }

        [Fact]
        public void J16_DemoStopsAboveLevel50_BuyOpensThePaywall()
        {
            NewPlayerInAquarium("--debug");
            // In the debug start the second book tab offers Level51. Choosing it opens
            // formDemoEnded instead of the level.
            Do("key U", "click AquariumUI/btBook", "click frameBook/Tab2", "click Level51", "wait 1");
            Assert.Contains("dialogs: formDemoEnded", Do("show"));
            Assert.Equal(51, Main.main.Player.SaveData.CurrentLevel);
            // Assert.False on a Unity object uses its bool conversion, which is true only for a
            // live object. This checks that the level camera never appeared even though
            // CurrentLevel is 51.
            Assert.False(GamePlayer.Find("CameraLevel"));
            Assert.Contains("scene: paywall", Do("click formDemoEnded/BuyNow", "wait 5", "show"));
            // BuyNow leads to the paywall scene, and UnlockedLevel then reads 100.
            Assert.Equal(100, Main.main.Player.SaveData.UnlockedLevel);
        }
    }
}
