// The example's start: `Example PORT VERSION` plays the game against the server on 127.0.0.1:PORT
// with VERSION as the client's version, one typed command a line (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.version = args.Length > 1 ? args[1] : "1.0";
        Game game = new Game("127.0.0.1", args.Length > 0 ? int.Parse(args[0]) : 8888);
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Do(line));
        }
    }
}
