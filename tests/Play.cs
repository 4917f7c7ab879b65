using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh save folder, and types the host's commands.
/// </summary>
public static class Play
{
    private static SheetServer server;

    public static void Start()
    {
        if (server == null)
        {
            server = new SheetServer(Program.FindSheets());
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Dispose();
            Engine.RegisterScene("menu", MenuScene.Build);
            Engine.RegisterScene("game", GameScene.Build);
        }
        CloudSheetReader.AddressFormat = server.AddressFormat;
        Open(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// A start of the project's AngryAnimal variant, as GAME_ANGRY=1 gives it.
    /// </summary>
    public static void StartAngry()
    {
        Environment.SetEnvironmentVariable("GAME_ANGRY", "1");
        try
        {
            Start();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_ANGRY", null);
        }
    }

    /// <summary>
    /// A new start of the program on the given save folder, as the next run of the host.
    /// </summary>
    public static void Restart(string save)
    {
        PlayerPrefs.Save();
        Open(save);
    }

    private static void Open(string save)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        foreach (string axis in new[] { "Horizontal", "Vertical", "Forward" })
        {
            CrossPlatformInputManager.SetAxis(axis, 0f);
        }
        Kit.Forget();
        Assets.Loaded = null;
        Application.persistentDataPath = save;
        SceneManager.LoadScene("menu");
        Program.Step(1);
    }

    /// <summary>
    /// From the menu, after the given menu lines, into the game in missions mode and past the
    /// tutorial of a first game.
    /// </summary>
    public static void EnterGame(params string[] menu)
    {
        Type(menu);
        Type("click Missions", "wait 6", "click Next", "click Next", "click Next");
    }

    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
            Program.Step(1);
        }
    }

    /// <summary>
    /// What the program prints while the action runs.
    /// </summary>
    public static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Get<T>(string name) where T : Component
    {
        GameObject go = Program.Find(name);
        Assert.True(go != null, "no object " + name);
        return go.GetComponent<T>();
    }
}
