/*
 * Wraps the example host for the xUnit tests. The static constructor registers the scenes and
 * sends log output nowhere. Open resets the save, the random seed, the time scale and
 * GameManager's static counters before it loads a scene. Run, Until and the lookup helpers then
 * play commands, advance frames and read objects by name. Parallel test runs are switched off for
 * the assembly because the engine objects, the preferences file and GameManager's fields are all
 * shared static state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes with the same commands a player types.</summary>
static class Game
{
    static Game()
    {
        Scenes.Register();
        // Debug.Log writes to standard error, so this keeps the analytics, ad, billing and tween
        // log lines out of the test output.
        Console.SetError(TextWriter.Null);
    }

    /// <summary>Opens a scene on a fresh save: fixed seed, cleared preferences, the given saved values.</summary>
    public static void Open(string scene, params (string key, int value)[] saved)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        // A fixed seed makes spawning repeatable, and tests that need another spawn pattern reseed
        // after Open.
        UnityEngine.Random.InitState(3);
        Time.timeScale = 1;
        GameManager.frustrted = 0;
        GameManager.tramCounter = GameManager.noPedestrianCounter = GameManager.autoSignalCounter = 0;
        GameManager.frustrationCounter = GameManager.ticketDoubleCounter = 0;
        GameManager.isSoundOFF = false;
        Run("scene " + scene);
    }

    public static void Run(params string[] commands)
    {
        // Host.Command gives an empty string when a command succeeds, so any other reply fails the
        // test and appears in the assertion message.
        foreach (string command in commands) Assert.Equal("", Host.Command(command));
    }

    public static T Get<T>(string name) where T : class => Host.Find(name).GetComponent<T>();
    public static bool Active(string name) => Host.Find(name).activeInHierarchy;
    public static string Text(string name) => Get<Text>(name).text;
    public static TextMesh Mesh(string name) => Get<TextMesh>(name);
    /// <summary>
    /// An unsaved ticket count reads as 1, which is why tests opened without a Tickets value expect
    /// 1 or 1 plus their winnings.
    /// </summary>
    public static int Tickets => PlayerPrefs.GetInt("Tickets", 1);
    public static string Sprite(string name) => Get<Image>(name).sprite.name;
    public static Color LightColor(string lane) => Get<Light>("Light" + lane).color;
    public static GenrateVehicle Lane(string lane) => Get<GenrateVehicle>(lane);

    public static GameObject[] Tagged(string tag, string prefix) =>
        Engine.objects.Where(o => o.tag == tag && o.name.StartsWith(prefix) && o.activeInHierarchy).ToArray();

    /// <summary>Turns two crossing lanes green until their vehicles crash.</summary>
    public static void Crash()
    {
        Run("click Camera OnUpSignalClick", "click Camera OnLeftSignalClick");
        Until(() => GameManager.isGameOver, 30);
    }

    /// <summary>Runs frames until the condition holds, failing after the given game seconds.</summary>
    public static void Until(Func<bool> condition, float seconds = 120)
    {
        // With seconds = 30, the loop allows 30 / FrameSeconds frames. The condition is checked
        // before each frame, so a condition that already holds runs no frame at all.
        for (int frames = (int)(seconds / Engine.FrameSeconds); !condition(); frames--)
        {
            Assert.True(frames > 0, "the condition did not come true in time");
            Engine.Frame();
        }
    }
}
