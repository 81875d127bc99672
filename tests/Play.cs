using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays a scene through host/'s commands, as a player types them, in a fresh save folder.</summary>
static class Play
{
    public static string Data;

    /// <summary>Starts the scene; with a folder, a copy of it stands for the saves a restarted program finds.</summary>
    public static string Start(string scene = GameScene.Name, string savedIn = null)
    {
        Data = Directory.CreateTempSubdirectory("ropeswing").FullName;
        if (savedIn != null)
            foreach (string f in Directory.GetFiles(savedIn)) File.Copy(f, Path.Combine(Data, Path.GetFileName(f)));
        Application.persistentDataPath = Data;
        Input.SetMouse(false);
        return Capture(() => Commands.Start(scene));
    }

    public static string Do(params string[] lines) => Capture(() => { foreach (string line in lines) Commands.Run(line); });

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static RopeSwingGame Game => RopeSwingGame.Instance;
    public static ChallengeManager Tasks => ChallengeManager.GetInstance();
    public static bool Shown(string name) => Engine.Find(name) != null;
    public static string Text(string name) => Engine.Find(name).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>Lets go of the rope and puts the player past the next ring, which the game then retires.</summary>
    public static void PassRing()
    {
        Do("press", "release");
        Game.transform.position = LevelCreator.Instance.rings[0].transform.position + new Vector3(3, 0, 0);
        Do("wait 0.05");
    }
}
