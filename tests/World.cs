// Each test starts a fresh world on the engine stand-in, which is one world: tests run one at a time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    // The game's log of this test, as the engine's console shows it.
    protected readonly List<string> Log = new List<string>();

    protected World()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Application.logMessageReceived += (message, stack, type) => Log.Add(type + ": " + message);
    }

    public void Dispose()
    {
        Host.Reset();
    }

    /// <summary>Boots the App object and loads a scene as the start does, up to its first frame.</summary>
    protected static void Boot(string scene = null, ExportType export = ExportType.GoogleFree)
    {
        Scenes.Boot(export, scene ?? "Logo");
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
