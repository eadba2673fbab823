// Starts the game as the engine would: registers the scenes, loads the first one, then runs typed
// commands until standard input ends or the game quits. PlayerPrefs are kept in PlayerPrefs.txt.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string PrefsFile = "PlayerPrefs.txt";

    public static void Main()
    {
        if (File.Exists(PrefsFile))
            foreach (var p in File.ReadAllLines(PrefsFile).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                PlayerPrefs.All[p[0]] = p[1] == "int" ? int.Parse(p[2]) : p[2];
        Scenes.Register();
        Engine.SceneLoaded += name => Console.WriteLine($"[scene {name} loaded]");
        Engine.LoadScene("Loading");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Execute(line);
            File.WriteAllLines(PrefsFile, PlayerPrefs.All.Select(p => $"{p.Key}\t{(p.Value is int ? "int" : "string")}\t{p.Value}"));
        }
        if (Application.quitRequested) Console.WriteLine("[quit]");
    }
}
