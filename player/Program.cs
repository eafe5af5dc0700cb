// The start: runs the game from Splash, one command a line from standard input (see Game).
using System;

public static class Program
{
    public static void Main()
    {
        var game = new Game();
        Console.Write(game.Start());
        string line;
        while (!game.Over && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Execute(line));
        }
    }
}
