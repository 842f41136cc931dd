// Starts "248" as Unity would: loads the Main scene and feeds the commands read from standard input.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var screen = Array.IndexOf(args, "--screen");
        if (screen >= 0)
        {
            var size = args[screen + 1].Split('x').Select(int.Parse).ToArray();
            Screen.width = size[0];
            Screen.height = size[1];
        }
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            var result = Commands.Do(line);
            if (result.Length > 0) Console.WriteLine(result);
        }
        Engine.ApplicationPause(true);
        Engine.Quit();
    }
}
