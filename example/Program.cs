// The start: boots the game as the engine would and plays a short walk-through as a player would.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        Scenes.Boot();
        Host.Run(3.1f);

        Console.WriteLine("-- Press Play on the title");
        // Play only gets a press, while Scenes.Tap sends a press, a release and a click.
        UICamera.Notify(FindNamed("Play"), "OnPress", true);
        Host.Run(2.7f);

        Console.WriteLine("-- Click Button 2 once the select screen takes clicks");
        Scenes.Tap(FindNamed("Button 2"));
        Host.Run(3.6f);

        UnlockView view = UnityEngine.Object.FindObjectOfType<UnlockView>();
        // view is a UnityEngine.Object, so it tests false both when nothing was found and when the
        // found view has been destroyed.
        Console.WriteLine(view ? "-- The purchase view opened in " + SceneManager.GetActiveScene().name : "-- No purchase view");
        if (view)
        {
            Console.WriteLine("-- Tap its Close");
            Scenes.Tap(view._Close);
        }
        Host.Run(0.5f);
        Console.WriteLine("-- Now in " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Gives the first object with exactly that name, in the order FindObjectsOfType returns them,
    /// or null when none matches; with duplicate names only the earlier one can ever be found.
    /// </summary>
    static GameObject FindNamed(string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == name)
                return t.gameObject;
        return null;
    }
}
