/*
 * Drives a debug-build player through levels with scripted Do steps (keys, clicks, drags onto
 * board cells, waits), then checks the outcome. Power-up counts are read from the player's save,
 * results from Board.board.Statistics, and the tutorial text from the help form's label. Each wait
 * step gives the scene time to settle before the next assertion reads its state.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class PowerUpTests : PlayerTest
    {
        /// <summary>
        /// Returns null when formHelp/labelHelp is not found, so a missing dialog fails the
        /// assertion instead of throwing.
        /// </summary>
        string Help() => GamePlayer.Find("formHelp/labelHelp")?.GetComponent<TMP_Text>().text;

        /// <summary>
        /// Read fresh on each call, so every assertion sees the count as it is after the preceding
        /// Do steps.
        /// </summary>
        PowerUpSave Save(LevelPowerUps power) => Main.main.Player.GetPowerUpSave(power);

        /// <summary>A new player of a debug build, in the aquarium with every level unlocked (U), opening a level from the book.</summary>
        void OpenLevel(int level)
        {
            NewPlayerInAquarium("--debug");
            Do("key U", "click AquariumUI/btBook", "click Level" + level, "wait 6");
        }

        [Fact]
        public void J11_WandUnlocksOnLevel2_IsUsedAndBought()
        {
            OpenLevel(2);
            Assert.StartsWith("You have a Magic Wand!", Help());
            Do("click formHelp", "wait 2");
            Assert.Equal(1, Save(LevelPowerUps.Wand).Qtde);
            // The test expects the wand to add score without counting as a movement.
            Do("dragto LevelPowerUpBar/Wand 5 5", "wait 4");
            Assert.Equal(0, Save(LevelPowerUps.Wand).Qtde);
            Assert.Equal(0, Board.board.Statistics.Movements);
            Assert.True(Board.board.Statistics.Score > 0);

            // The test expects this first Buy to leave the count at 0, while Buy3 after "key D"
            // gives 3 wands and leaves 75 Diamonds.
            Do("click LevelPowerUpBar/Wand/btBuyMore", "wait 1", "click formBuyPowerUp/Buy", "wait 1");
            Assert.Equal(0, Save(LevelPowerUps.Wand).Qtde);
            Do("key D", "click formBuyPowerUp/Buy3", "wait 3");
            Assert.Equal(3, Save(LevelPowerUps.Wand).Qtde);
            Assert.Equal(75, Main.main.Player.SaveData.Diamonds);
        }

        [Fact]
        public void HammerBreaksACrate_TridentStrikes_WhirlpoolShuffles()
        {
            OpenLevel(1);
            Do("click formHelp/btYesNo/DisableTutorial", "wait 1", "key U", "wait 1");
            // The drop at 3 3 leaves the hammer count at 1, so only the later drop on the crate at
            // 2 8 spends it.
            Do("dragto LevelPowerUpBar/Hammer 3 3", "wait 2");
            Assert.Equal(1, Save(LevelPowerUps.Hammer).Qtde);
            Assert.Equal(TipoToken.Box, Board.board.Tabs[2, 8].Token.Info.TipoToken);
            Do("dragto LevelPowerUpBar/Hammer 2 8", "wait 4");
            Assert.Equal(0, Save(LevelPowerUps.Hammer).Qtde);
            Assert.NotEqual(TipoToken.Box, Board.board.Tabs[2, 8].Token.Info.TipoToken);

            Do("dragto LevelPowerUpBar/Trident 7 7", "wait 5");
            Assert.Equal(0, Save(LevelPowerUps.Trident).Qtde);
            Assert.True(Board.board.Statistics.Score > 0);

            // Sorting the sprite+column+row strings makes the fingerprint ignore TokenList order,
            // so it changes only when tokens move or change.
            string Tokens() => string.Concat(Board.board.TokenList.Select(t => t.Info.TokenSprite + t.Anexasdoem.Coluna + t.Anexasdoem.Linha).OrderBy(s => s));
            var before = Tokens();
            Do("click LevelPowerUpBar/Whirlpool", "wait 5");
            Assert.Equal(0, Save(LevelPowerUps.Whirlpool).Qtde);
            Assert.NotEqual(before, Tokens());
        }

        [Fact]
        public void J12_TutorialOfLevel1InTurn_OtherLevelsTheirs_NoneWithHelpOff()
        {
            NewPlayerInAquarium("--debug");
            Do("click AquariumUI/btPlay", "wait 6");
            Assert.Equal("Do you want to keep seeing the tutorial?", Help());
            Do("click formHelp/btYesNo/KeepTutorial", "wait 3");
            Assert.StartsWith("Drag a token", Help());
            Do("click formHelp", "wait 3");
            Assert.StartsWith("Make matches on the golden tiles", Help());
            Do("click formHelp", "wait 3");
            var seen = "";
            // Each move is followed by a check for a modal, whose text is logged with the movement
            // count as "n: text" and then dismissed so play can continue.
            while (Board.board.Statistics.Movements < 7)
            {
                Move(m => -m.QtdeMatch);
                Do("wait 1");
                if (Dialogs.Modals.Any()) seen += Board.board.Statistics.Movements + ": " + Help() + "\n";
                if (Dialogs.Modals.Any()) Do("click " + Dialogs.Modals[0].name, "wait 2");
            }
            Assert.Contains("3: Make matches next to a crate to break it.", seen);
            Assert.Contains("6: These are the goals of the level.", seen);
            // The tags are compared in order, with help_bonus_powerup left out, so they must be
            // stored in exactly this order.
            Assert.Equal(new[] { "showtutorial", "help_swapmode", "help_goldentile", "help_crate", "help_taskbar" }, Main.main.Player.SaveData.Help.Where(tag => tag != "help_bonus_powerup"));

            Do("click LevelUI/MainMenu", "wait 5", "click MainMenu/Play", "wait 5", "key U", "click AquariumUI/btBook", "click Level5", "wait 8");
            Assert.Equal("Bring the gold nuggets to the bottom of the board.", Help());
            // Unchecking cbShowHelp turns ShowHelp off, so level 9 opens with no modal and
            // help_chain is never recorded.
            Do("click formHelp", "click LevelUI/Options", "click formOptions/cbShowHelp", "click formOptions/Ok", "click LevelUI/MainMenu", "wait 5");
            Do("click MainMenu/Play", "wait 5", "click AquariumUI/btBook", "click Level9", "wait 8");
            Assert.Empty(Dialogs.Modals);
            Assert.False(Main.main.Player.SaveData.ShowHelp);
            Assert.DoesNotContain("help_chain", Main.main.Player.SaveData.Help);
        }
    }
}
