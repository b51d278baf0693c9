// The start: does Unity's part for the game (scene, player loop, input, screen). Reads one typed
// line at a time from standard input, plays it, and prints the screen.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Driver.Boot();
        Console.Write(Driver.Screen());
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string error = Driver.Do(line);
            if (error != null)
                Console.WriteLine(error);
            Console.Write(Driver.Screen());
        }
        // The end of input quits too, with Unity's teardown.
        if (!EngineLoop.QuitRequested)
            Driver.Do("quit");
        Console.WriteLine("quit");
    }
}
