using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene, Time, input and the singletons are shared static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene with no keys held and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _log = new StringWriter();

    protected GameTest()
    {
        Host.Reset();
        Menu.SelectedLevel = 0;
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Host.Reset();
    }

    /// <summary>What the game wrote to the log so far.</summary>
    protected string Log { get { return _log.ToString(); } }

    /// <summary>Holds the keys for that many frames of 1/60 s, then lets them go.</summary>
    protected static void Run(int frames, params KeyCode[] keys)
    {
        Input.SetKeys(keys);
        for (int i = 0; i < frames; i++)
            Host.Frame();
        Input.SetKeys();
    }
}
