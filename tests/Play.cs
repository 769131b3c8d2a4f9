using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Feeds the example's scenes the way the example does.</summary>
static class Play
{
    public static void Load(int scene)
    {
        PlayerPrefs.DeleteAll();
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
