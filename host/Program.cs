using System;
using System.IO;

/// <summary>
/// The start: does the engine player's part for the game's scripts. It builds the scenes the game
/// loads by name, loads scene 0 ("Menu") and runs frames, reading input commands from the script
/// file given on the command line, else from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string script = Array.Find(args, a => !a.StartsWith("-"));
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        var host = new GameHost(Console.Out);
        host.Start();
        string line;
        while (!host.Quit && (line = input.ReadLine()) != null)
            host.Run(line);
        return 0;
    }
}
