using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the player's scenes in-process on a temp save folder and drives them with the
    /// player's own commands. The engine is static, so tests run one at a time.
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string Data = Directory.CreateTempSubdirectory("game").FullName;

        protected void Start(params string[] options) => GamePlayer.Start(options.Concat(new[] { "--data", Data }).ToArray());

        protected string Do(params string[] commands) => string.Concat(commands.Select(GamePlayer.Do));

        /// <summary>From the publisher splash through the splash scene to the main menu.</summary>
        protected string StartToMenu(params string[] options)
        {
            Start(options);
            return Do("wait 4", "click SplashScreen/MainMenu", "wait 4", "show");
        }

        /// <summary>A first start that creates a player through the create-player dialog.</summary>
        protected void NewPlayer(string name)
        {
            Do("type formCreatePlayer/edName " + name, "click formCreatePlayer/btOk", "click formGameMode/Ok", "click formDifficulty/Ok", "wait 1");
        }

        /// <summary>Play in the main menu, through the first story dialog (dialog1 to dialog3) of a new player.</summary>
        protected void ToAquarium()
        {
            Do("click MainMenu/Play", "wait 4", "click AquariumDialog", "click AquariumDialog", "wait 2", "click AquariumDialog", "wait 2", "click AquariumDialog", "wait 1");
        }

        /// <summary>A new player of a start with these options, in the aquarium after the first story.</summary>
        protected void NewPlayerInAquarium(params string[] options)
        {
            StartToMenu(options);
            NewPlayer("Ann");
            ToAquarium();
        }

        /// <summary>One swap, of those the game's own stuck-board check finds, the best by rank.</summary>
        protected void Move(Func<ValidMoviment, int> rank)
        {
            Do("wait 3");
            var m = Board.board.ValidMovimentList.OrderByDescending(rank).First();
            Do($"drag {m.Origem.Coluna} {m.Origem.Linha} {m.Destino.Coluna} {m.Destino.Linha}", "wait 2");
        }

        /// <summary>Every test ends with no error logged: an exception in a frame is logged, not thrown.</summary>
        public void Dispose()
        {
            var errors = Engine.Errors.ToList();
            Engine.Reset();
            Directory.Delete(Data, true);
            Assert.Empty(errors);
        }
    }
}
