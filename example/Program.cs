using System;
using UnityEngine;

/// <summary>dotnet run --project example [-- SCENE]; input lines come from standard input.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Player.Start(args.Length > 0 ? args[0] : Scenes.BOOT);
        string line;
        while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
            Player.Execute(line);
        return 0;
    }
}
