using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine and host; prefs set before Boot are what the game finds.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly Host host = new Host();
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>
    /// What the game and the ad stand-ins printed so far.
    /// </summary>
    protected string Output => output.ToString();

    protected MainMenu Menu => MainMenu.Instance;

    protected GameUI Race => GameUI.manage;

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Execute(line);
        }
    }

    /// <summary>
    /// Boots to the menu and taps the level's tile; the race scene is loaded on return.
    /// </summary>
    protected void ToRace(int level)
    {
        host.Boot();
        Do("call LevelSetting currentLevel " + (level - 1), "wait 4");
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// From the race's load to the play panel, after 3, 2, 1, GO.
    /// </summary>
    protected void Countdown()
    {
        Do("wait 5.1");
    }

    protected static GameObject Named(string name)
    {
        return System.Linq.Enumerable.First(Engine.Objects, o => o.name == name);
    }

    protected static bool Shown(GameObject go)
    {
        return go.activeSelf;
    }
}
