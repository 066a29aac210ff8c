using System;
using UnityEngine;

namespace UnityPlayer
{
    /// <summary>
    /// The start: stands in for the Unity player. Builds the scenes, loads the first one and reads
    /// one command a line (README.md lists them) until `quit` or the end of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            GamePlayer.Start(args);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var output = GamePlayer.Do(line);
                if (output != "") Console.Write(output);
                if (Application.QuitRequested) break;
            }
            // Closing the window: Unity sends OnApplicationQuit to every object, then stops.
            GamePlayer.Quit();
            return 0;
        }
    }
}
