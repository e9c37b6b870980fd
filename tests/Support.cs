using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and DOTween's replacement keep one scene at a time: the tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, saving to a fresh temporary folder.
/// </summary>
public static class Play
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        return folder;
    }

    /// <summary>
    /// Builds and loads the scene, then lets the intro settle. Saved data in the current folder is read.
    /// </summary>
    public static GameScene Start(int seed = 1, bool newFolder = true)
    {
        if (newFolder)
            NewDataFolder();
        UnityEngine.Random.InitState(seed);
        GameScene scene = GameScene.Build();
        scene.Load();
        scene.Settle();
        return scene;
    }

    /// <summary>
    /// Presses a button that must be on screen, then lets the screen settle.
    /// </summary>
    public static void Press(this GameScene scene, params string[] labels)
    {
        foreach (string label in labels)
        {
            Assert.True(scene.Press(label), label + " is not on screen:\n" + scene.Screen());
            scene.Settle();
        }
    }

    /// <summary>
    /// What the game prints while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }
}
