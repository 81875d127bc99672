using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts a scene (the game, or "spineboy" for the Spine examples) and plays it from commands typed one a line.
/// The end of input, or quit, saves PlayerPrefs.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("ROPESWING_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RopeSwing");
        Commands.Start(args.Length > 0 ? args[0] : GameScene.Name);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Commands.Run(line);
        PlayerPrefs.Save();
        return 0;
    }
}
