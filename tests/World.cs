// Each test starts a fresh world on the engine stand-in, which is one world: tests run one at a time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    protected static string Scene => SceneManager.GetActiveScene().name;

    // The source MgrAudio plays that sound on, or null before it first plays.
    protected static AudioSource Source(string name)
    {
        Transform t = App.MgrAudio.transform.Find(name);
        return t ? t.GetComponent<AudioSource>() : null;
    }

    protected static bool Is(Component c, string state) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    // The parental gate just opened, started.
    protected static NumLockView Gate()
    {
        Host.Frame();
        return Find<NumLockView>();
    }

    // The answer a player finds by adding the two numbers shown.
    protected static GameObject Right(NumLockView g)
    {
        string sum = (int.Parse(g._AddNum1.text) + int.Parse(g._AddNum2.text)).ToString();
        return g._Anses[Array.FindIndex(g._AnsNums, l => l.text == sum)];
    }
}
