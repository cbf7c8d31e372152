using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: plays the host's part for the game's scripts. Reads one command a line from
    /// standard input and echoes each with what it changed on the screen.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // As the player does, a script's exception is logged and the frame goes on.
            Engine.ThrowExceptions = false;
            var host = new GameHost();
            Console.WriteLine(host.Look());
            string line;
            while (!host.HasEnded && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(host.Execute(line));
            }
            Console.WriteLine("the program has ended");
            return 0;
        }
    }
}
