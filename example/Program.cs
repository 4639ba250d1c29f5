using System;
using UnityEngine;

/// <summary>dotnet run --project example [-- SCENE]; input lines come from standard input.</summary>
public static class Program
{
    /// <summary>Where the start keeps PlayerPrefs between runs; deleting it starts as a new install.</summary>
    public const string PREFS_FILE = "playerprefs.txt";

    public static int Main(string[] args)
    {
        PlayerPrefs.Open(PREFS_FILE);
        Player.Start(args.Length > 0 ? args[0] : Scenes.BOOT);
        string line;
        while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
            Player.Execute(line);
        PlayerPrefs.Save();
        return 0;
    }
}
