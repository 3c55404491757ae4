// The start plays the engine's part: it stands in for the scene files, building on each scene's
// load just the objects that the scene's MgrScene script binds.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    // A scene's objects stay inactive until all are in place, then wake together, as a scene file loads.
    static List<GameObject> m_Built = new List<GameObject>();

    /// <summary>Builds the first scene's App object and loads Logo, or the scene a test starts in.</summary>
    public static GameObject Boot(ExportType export = ExportType.GoogleFree, string scene = "Logo")
    {
        // Subscribed before the first LoadScene so that Logo is built as well; each Boot call adds
        // one more handler, so booting twice would build every later scene twice.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        GameObject app = Make("App", null, typeof(MgrConfig), typeof(App));
        // Set while App is still inactive, before Wake, so the export type is already in place
        // when its scripts first wake.
        app.GetComponent<MgrConfig>()._ExportType = export;
        Wake();
        SceneManager.LoadScene(scene);
        Host.Frame();
        return app;
    }

    /// <summary>
    /// A root object is switched off before its components are added, so none of them wakes early,
    /// and it waits in m_Built for Wake. A child keeps its own active flag but stays inactive in
    /// the hierarchy while its root is off, so it wakes with that root.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent;
        else
        {
            go.SetActive(false);
            m_Built.Add(go);
        }
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Turns on every queued root in the order it was built, then empties the list so the next
    /// scene's build starts from nothing.
    /// </summary>
    public static void Wake()
    {
        foreach (GameObject go in m_Built)
            go.SetActive(true);
        m_Built.Clear();
    }

    /// <summary>A touch on a UI object as NGUI's camera sends it: press, release, click.</summary>
    public static void Tap(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    static void Build(string name)
    {
        Console.WriteLine("== Scene " + name);
        switch (name)
        {
            case "Logo":
                Make("MS_Logo", null, typeof(MS_Logo));
                break;
            case "Title":
                BuildTitle();
                break;
            case "Select":
                BuildSelect();
                break;
            default:
                // Any other name is read as a level: the text after its first two characters is
                // parsed as a number and one less becomes the unlock ID, so text "3" there gives
                // ID 2. A name shorter than two characters, or one whose tail is not a whole
                // number, throws here.
                BuildLevel(int.Parse(name.Substring(2)) - 1);
                break;
        }
        Wake();
    }

    static Transform UIRoot()
    {
        return Make("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;
    }

    static void BuildTitle()
    {
        Transform ui = UIRoot();
        var title = Make("MS_Title", null, typeof(MS_Title)).GetComponent<MS_Title>();
        title._Map1 = Make("Map1", null).transform;
        title._Map2 = Make("Map2", null).transform;
        title._Map2.position = new Vector3(110, 0, 0);
        title._Dino = Make("Dino", null).transform;
        title._Dino.position = new Vector3(-3, -2, 0);
        // Program finds this object by the name Play, so renaming it breaks the walk-through.
        title._Play = Make("Play", ui, typeof(Animator), typeof(BoxCollider2D));
        title._TitleEn = Make("TitleEn", ui);
        title._TitleCn = Make("TitleCn", ui);
    }

    static void BuildSelect()
    {
        Transform ui = UIRoot();
        var select = Make("MS_Select", null, typeof(MS_Select)).GetComponent<MS_Select>();
        var buttons = new GameObject[4];
        // The objects are named Button 1 to Button 4, and Program looks up Button 2 by that name.
        for (int i = 0; i < 4; i++)
            buttons[i] = Make("Button " + (i + 1), ui, typeof(Animator), typeof(BoxCollider2D));
        select._Button1 = buttons[0];
        select._Button2 = buttons[1];
        select._Button3 = buttons[2];
        select._Button4 = buttons[3];
        select._Dino = Make("Dino", null, typeof(Animator), typeof(SelDino));
        var selDino = select._Dino.GetComponent<SelDino>();
        // SelDino is given the Animators of the same four objects that MS_Select holds, in the
        // same order, so both scripts refer to one set of buttons.
        selDino._Button1 = buttons[0].GetComponent<Animator>();
        selDino._Button2 = buttons[1].GetComponent<Animator>();
        selDino._Button3 = buttons[2].GetComponent<Animator>();
        selDino._Button4 = buttons[3].GetComponent<Animator>();
        select._Locks = new GameObject[4];
        for (int i = 0; i < 4; i++)
            select._Locks[i] = Make("Lock " + (i + 1), ui);
    }

    static void BuildLevel(int unlockID)
    {
        UIRoot();
        var level = Make("MS_Exp", null, typeof(MS_Exp)).GetComponent<MS_Exp>();
        // The unlock ID passed from Build is set before Wake, like every other field in this
        // scene.
        level._UnlockID = unlockID;
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraFollow));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        level._CameraFollow = camera.GetComponent<CameraFollow>();
        UICamera.currentCamera = camera.GetComponent<Camera>();
        GameObject dino = Make("Dino", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D),
            typeof(Animator), typeof(UIDragObject), typeof(Dino));
        dino.tag = "Dino";
        // In the stub LayerMask table this is layer 10; a name missing from that table would give
        // -1.
        dino.layer = LayerMask.NameToLayer("Dino");
        dino.GetComponent<BoxCollider2D>().size = new Vector2(4, 3);
        level._Dino = dino.GetComponent<Dino>();
        level._Dino._WalkFastSpeed = 5;
        level._Dino._WalkSlowSpeed = 2.5f;
        level._Dino._SwimSpeed = 2;
        // Both are children of the dino, so they are not queued in m_Built and wake with it. With
        // the 4 by 3 box centred on the dino and no scale or turn, x 2 is the box's right edge,
        // and MousePos at 2.2 lies 0.2 beyond it.
        level._Dino._MouthCenter = Make("MouthCenter", dino.transform).transform;
        level._Dino._MouthCenter.localPosition = new Vector3(2, 1, 0);
        level._Dino._MousePos = Make("MousePos", dino.transform).transform;
        level._Dino._MousePos.localPosition = new Vector3(2.2f, 1, 0);
    }
}
