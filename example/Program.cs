using System;
using UnityEngine;

// The start: launches the game, then runs the player's commands from standard input, one a line.
public static class Program
{
    public static void Main()
    {
        Host.Launch();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Host.Do(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }
}
