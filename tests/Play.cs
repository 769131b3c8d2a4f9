using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Feeds the example's scenes the way the example does.</summary>
static class Play
{
    /// <summary>What the game printed since the scene was loaded.</summary>
    public static StringWriter Log;

    public static void Load(int scene)
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(Log = new StringWriter());
        Host.BuildScene = Scenes.Build;
        Host.Load(scene);
    }

    /// <summary>Scene 1 after its first second: the main menu.</summary>
    public static GameManager Game()
    {
        Load(1);
        Host.Run(1);
        return Object.FindObjectOfType<GameManager>();
    }

    /// <summary>The level (index) started with the Play button.</summary>
    public static GameManager Start(int level = 0)
    {
        GameManager gm = Game();
        gm.CurrentLevel = level;
        Press("Play");
        return gm;
    }

    public static string[] Arrowed(GameManager gm) => gm.VendingRows.Where(r => r.Arrow.activeSelf).Select(r => r.name).ToArray();

    public static void Key(KeyCode key)
    {
        Host.Press(key);
        Host.RunFrame();
    }

    public static void Tap(string name)
    {
        Host.Click(Scenes.Named[name].transform.position);
        Host.Run(1);
    }

    public static void Press(string name)
    {
        Assert.True(Scenes.Press(name), name + " is not shown");
        Host.Run(1);
    }
}
