using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene and commands, with what the game prints; saves go to a folder of the test's own.
public sealed class Play : IDisposable
{
    public readonly Game Game;
    public readonly string Folder;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Play(string folder = null)
    {
        // A fresh folder per Play keeps one test's saves out of every other test; passing an
        // existing folder lets a second Play reopen the same saves.
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Folder;
        // Redirected before the game is built, so anything it prints while starting already lands
        // in Out.
        Console.SetOut(output);
        Game = new Game();
    }

    public string Out => output.ToString();
    public GameObject this[string name] => Game.Objects[name];

    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.Run(command);
            // Checked after every command, so a failure points at the first command whose output
            // matched.
            Assert.DoesNotContain("commands:", Out);
            Assert.DoesNotContain("Exception", Out);
        }
        return this;
    }

    // Walks north-west into Anna's zone; she turns the player to her and starts talking.
    public Play Talk() => Do("tap Look -22.5", "press Move 0 1", "wait 20", "release Move", "wait 30");
    // Finishes and goes on through her two lines, to the options.
    public Play ToOptions() => Do("tap Advance", "tap Advance", "tap Advance", "tap Advance");
    public Play AcceptQuest() => Talk().ToOptions().Do("click Option1", "tap Advance", "tap Advance", "click Accept");
    // Walks back out of the zone to the start point, still facing north-west.
    public Play BackToStart() => Do("press Move 0 -1", "wait 20", "release Move");

    /// <summary>
    /// Counts non-overlapping matches: "abab" with "ab" gives (4 - 0) / 2 = 2. Empty text makes
    /// Replace throw.
    /// </summary>
    public int Count(string text) => (Out.Length - Out.Replace(text, "").Length) / text.Length;

    public void Dispose()
    {
        Application.Quit();
        // Restored after Quit, so whatever quitting prints still goes to Out.
        Console.SetOut(console);
    }
}
