/*
 * Drives the game's screens through the World harness. Each test boots at a scene, steps simulated
 * time with Host.Run or Host.Frame, taps objects through Scenes.Tap, and then asserts the active
 * Scene, visible objects, playing audio sources and Log lines. The helpers build on each other:
 * Offer boots E_2 for an export type and returns the purchase view once it has appeared. Pass
 * answers the current number gate correctly. Free reads whether a Dino can still be dragged.
 * Unlock state comes from App.MgrData._IslandUnlock, where index 0 starts open and indexes 1 to 3
 * start locked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : World
{
    /// <summary>
    /// Index 0 is left out because BootAndSplash shows it is open from boot. This stays false until
    /// islands 1 to 3 are opened.
    /// </summary>
    static bool Unlocked => App.MgrData._IslandUnlock[1] || App.MgrData._IslandUnlock[2] || App.MgrData._IslandUnlock[3];

    /// <summary>
    /// Dragging is the enabled flag of UIDragObject. LevelOffer shows it goes off when the purchase
    /// view appears, and PurchaseView shows closing the view turns it back on.
    /// </summary>
    static bool Free(Dino dino) => dino.GetComponent<UIDragObject>().enabled;

    // The purchase view as a free build offers it in E_2, started.
    static UnlockView Offer(ExportType export)
    {
        Boot("E_2", export);
        // LevelOffer shows the view appearing about 3 s after boot, between 2.98 s and 3.02 s. 3.1
        // s is past that point; Find would return null any earlier.
        Host.Run(3.1f);
        return Find<UnlockView>();
    }

    /// <summary>
    /// Taps the correct answer on the open NumLockView. ParentalGate shows the gate's callback runs
    /// on the frame after 0.48 s, so 0.5 s lets it finish.
    /// </summary>
    static void Pass()
    {
        Scenes.Tap(Right(Gate()));
        Host.Run(0.5f);
    }

    /// <summary>
    /// Every manager must be a component on the one App object, and the first scene manager is
    /// MS_Logo. The two Run calls bracket the switch from Logo to Title between 2.98 s and 3.04 s.
    /// </summary>
    [Fact]
    public void BootAndSplash()
    {
        Boot();
        GameObject app = Find<App>().gameObject;
        foreach (Component m in new Component[] { App.MgrConfig, App.MgrData, App.MgrAudio, App.MgrTool,
            App.MgrLevel, App.MgrPrefab, App.MgrResource, App.MgrBundle, App.MgrUnlock })
            Assert.Same(app, m.gameObject);
        Assert.IsType<MS_Logo>(App.MgrScene);
        Assert.True(App.MgrData._IslandUnlock[0]);
        Assert.False(Unlocked);
        Host.Run(2.98f);
        Assert.Equal("Logo", Scene);
        Host.Run(0.06f);
        Assert.Equal("Title", Scene);
    }

    [Fact]
    public void Title()
    {
        Boot("Title");
        Host.Run(1f);
        var t = Find<MS_Title>();
        Assert.True(Source("index_loop").isPlaying && Source("index_loop").loop);
        // The two map pieces start 110 apart. After _Map1 is pushed to -109.95, one frame later it
        // sits at _Map2.x + 110, so the strip wraps when a piece scrolls past its end. A dino
        // placed at x 5 reads -3 after that frame.
        Assert.Equal(-5f, t._Map1.position.x, 2);
        Assert.Equal(105f, t._Map2.position.x, 2);
        t._Map1.position = new Vector3(-109.95f, 0, 0);
        t._Dino.position = new Vector3(5, -2, 0);
        Host.Frame();
        Assert.Equal(t._Map2.position.x + 110, t._Map1.position.x, 3);
        Assert.Equal(-3f, t._Dino.position.x, 3);
        // The first press plays index_press, stops the button's Animator and starts a rotation.
        // The second press, made while that is running, does not delay the switch. Select loads on
        // the frame after 0.48 s.
        UICamera.Notify(t._Play, "OnPress", true);
        Assert.True(Source("index_press").isPlaying);
        Assert.False(t._Play.GetComponent<Animator>().enabled);
        Host.Run(0.1f);
        Assert.NotEqual(0f, t._Play.transform.localEulerAngles.z);
        UICamera.Notify(t._Play, "OnPress", true);
        Host.Run(0.48f);
        Assert.Equal("Title", Scene);
        Host.Frame();
        Assert.Equal("Select", Scene);
        var s = Find<MS_Select>();
        Host.Run(0.2f);
        // The same MS_Select is still found 0.2 s later, so the double press loaded Select only
        // once.
        Assert.Same(s, Find<MS_Select>());
    }

    [Fact]
    public void IslandSelect()
    {
        Boot("Select");
        Host.Frame();
        var s = Find<MS_Select>();
        GameObject[] buttons = { s._Button1, s._Button2, s._Button3, s._Button4 };
        for (int i = 0; i < 4; i++)
        {
            // Each animation event AE_Button1 to AE_Button4 on the dino puts its own button into
            // the Appear state.
            s._Dino.SendMessage("AE_Button" + (i + 1));
            Assert.True(Is(buttons[i].transform, "Appear"));
        }
        Assert.True(s._Locks[1].activeSelf);
        App.MgrScene.Unlock();
        Assert.DoesNotContain(s._Locks, l => l.activeSelf);
        Scenes.Tap(s._Button3);
        Host.Run(1.98f);
        Scenes.Tap(s._Button3);
        var hands = new List<float>();
        // The dino should play Hand first at about 2.04 s and then every 3 s to 8.01 s. Forcing
        // Idle after each Hand lets the next one be seen. The cap on Time.time stops the loop if
        // fewer than 12 ever come.
        while (hands.Count < 12 && Time.time < 100)
        {
            Host.Frame();
            if (Is(s._Dino.transform, "Hand"))
            {
                hands.Add(Time.time);
                s._Dino.GetComponent<Animator>().Play("Idle");
            }
        }
        Assert.Equal("Select", Scene);
        Assert.Equal(12, hands.Count);
        Assert.Equal(2.04f, hands[0], 2);
        for (int i = 1; i < hands.Count; i++)
            Assert.InRange(hands[i] - hands[i - 1], 3f, 8.01f);
        Scenes.Tap(s._Button3);
        Assert.True(Source("stage_click").isPlaying);
        Assert.True(Is(s._Button3.transform, "Click"));
        Host.Run(0.48f);
        Assert.Equal("Select", Scene);
        // Button1 is tapped within 0.48 s of the Button3 click, yet E_3 loads. So the first click
        // chooses the island, and its _UnlockID is 2.
        Scenes.Tap(s._Button1);
        Host.Run(0.04f);
        Assert.Equal("E_3", Scene);
        Host.Run(0.6f);
        Assert.Equal(2, Find<MS_Exp>()._UnlockID);
    }

    [Fact]
    public void LevelOffer()
    {
        Boot("E_2");
        var e = Find<MS_Exp>();
        Host.Run(1f);
        e._Dino.transform.position = new Vector3(10, 0, 0);
        Host.Frame();
        // The camera's x follows the dino's x within one frame.
        Assert.Equal(10f, Camera.main.transform.position.x, 3);
        Host.Run(1.98f);
        Assert.Null(Find<UnlockView>());
        Assert.True(Free(e._Dino));
        Host.Run(0.04f);
        Assert.Same(Find<UIRoot>().transform, Find<UnlockView>().transform.parent);
        Assert.False(Free(e._Dino));
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, false)]
    [InlineData(ExportType.AmazonFree, false)]
    [InlineData(ExportType.HuaWeiFree, true)]
    [InlineData(ExportType.ApplePay, true)]
    public void PurchaseView(ExportType export, bool restore)
    {
        var v = Offer(export);
        // HuaWeiFree and ApplePay show a restore button in the first slot, while GoogleFree and
        // AmazonFree show a later button there instead.
        Assert.Equal(restore, v._Restores[0].activeSelf);
        Assert.Equal(!restore, v._Laters[0].activeSelf);
        // Close turns dragging back on at once. The view is destroyed on the next frame, the game
        // returns to Title, and nothing unlocks.
        Scenes.Tap(v._Close);
        Assert.True(Free(Find<MS_Exp>()._Dino));
        Host.Frame();
        Assert.False(v);
        Assert.Equal("Title", Scene);
        Assert.False(Unlocked);
    }

    [Fact]
    public void ParentalGate()
    {
        Boot("E_1");
        int n = 0;
        NumLockView g = null;
        // Each of the 40 rounds closes the previous gate first, so Gate finds only the new one.
        // Every round must hold a in 10..20, b in 1..10, three distinct answer labels and exactly
        // one label equal to the sum; for 12 + 7 that is one label reading 19.
        for (int i = 0; i < 40; i++)
        {
            if (g)
                Scenes.Tap(g._Close);
            App.MgrPrefab.CreateNumLockView(() => n++);
            g = Gate();
            int a = int.Parse(g._AddNum1.text), b = int.Parse(g._AddNum2.text);
            Assert.InRange(a, 10, 20);
            Assert.InRange(b, 1, 10);
            Assert.Equal(3, g._AnsNums.Select(l => l.text).Distinct().Count());
            Assert.Single(g._AnsNums, l => l.text == (a + b).ToString());
        }
        // The success callback runs on the frame after 0.48 s, and the gate object is destroyed on
        // a frame after a further 0.08 s.
        Scenes.Tap(Right(g));
        Host.Run(0.48f);
        Assert.Equal(0, n);
        Host.Frame();
        Assert.Equal(1, n);
        Host.Run(0.08f);
        Assert.True(g);
        Host.Frame();
        Assert.False(g);
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, true)]
    [InlineData(ExportType.AmazonFree, true)]
    [InlineData(ExportType.HuaWeiFree, true)]
    [InlineData(ExportType.ApplePay, true)]
    [InlineData(ExportType.GooglePaid, false)]
    [InlineData(ExportType.AmazonPaid, false)]
    [InlineData(ExportType.HuaWeiPaid, false)]
    public void ExportLocksAndOffer(ExportType export, bool free)
    {
        Boot("Select", export);
        Host.Frame();
        var s = Find<MS_Select>();
        for (int i = 0; i < 4; i++)
            Assert.Equal(free && i > 0, s._Locks[i].activeSelf);
        Host.Run(2.1f);
        Scenes.Tap(s._Button2);
        // 3.6 s covers the scene switch plus the roughly 3 s delay before the offer appears.
        Host.Run(3.6f);
        Assert.Equal("E_2", Scene);
        Assert.Equal(free, Find<UnlockView>() != null);
    }

    [Fact]
    public void UnlockedIslandNoOffer()
    {
        // Writing through IslandUnLock before Boot marks island 2 as open when the game starts.
        // Its lock is hidden and E_3 shows no offer, while island 3 stays locked.
        new IslandUnLock()[2] = true;
        Boot("Select");
        Host.Frame();
        var s = Find<MS_Select>();
        Assert.False(s._Locks[2].activeSelf);
        Assert.True(s._Locks[3].activeSelf);
        Host.Run(2.1f);
        Scenes.Tap(s._Button3);
        Host.Run(3.6f);
        Assert.Equal("E_3", Scene);
        Assert.Null(Find<UnlockView>());
    }

    [Theory]
    [InlineData(ExportType.GoogleFree)]
    [InlineData(ExportType.AmazonFree)]
    public void StoreGetAndRestore(ExportType export)
    {
        var v = Offer(export);
        // Get goes through the gate and opens the store URL configured for this export exactly
        // once, without unlocking. Restore then closes the view, and the game reaches Title on the
        // next frame.
        string url = export == ExportType.GoogleFree ? App.MgrConfig._StoreUrlGoogle : App.MgrConfig._StoreUrlAmazon;
        Scenes.Tap(v._Get);
        Pass();
        Assert.Single(Log, "Log: Application.OpenURL " + url);
        Assert.False(Unlocked);
        Scenes.Tap(v._Restore);
        Host.Frame();
        Assert.False(v);
        Assert.Equal("Title", Scene);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AppleGet(bool kidLock)
    {
        var v = Offer(ExportType.ApplePay);
        v._UseKidLock = kidLock;
        Scenes.Tap(v._Get);
        // Without the kid lock, Get shows the waiting object at once. With it, the gate comes
        // first.
        Assert.Equal(!kidLock, v._Waite.activeSelf);
        if (kidLock)
            Pass();
        Host.Run(0.2f);
        Assert.True(v._Waite.activeSelf);
        // A second Get while waiting opens no new gate. Within 3 s "Begin Unlock!" is logged once,
        // and still nothing unlocks.
        Scenes.Tap(v._Get);
        Assert.Null(Find<NumLockView>());
        Host.Run(3f);
        Assert.Single(Log, "Log: Begin Unlock!");
        Assert.False(Unlocked);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HuaWeiGet(bool signedIn)
    {
        var v = Offer(ExportType.HuaWeiFree);
        if (signedIn)
            App.MgrData.SendMessage("HWSignIn", "true");
        Scenes.Tap(v._Get);
        Scenes.Tap(v._Get);
        Host.Run(0.48f);
        Scenes.Tap(v._Get);
        // Across three taps, HWSignIn is called only once and only when not signed in. When signed
        // in, the taps leave exactly one gate open.
        Assert.Equal(signedIn ? 0 : 1, Log.Count(l => l.EndsWith(".HWSignIn()")));
        Assert.Equal(signedIn ? 1 : 0, Object.FindObjectsOfType<NumLockView>().Length);
        if (!signedIn)
        {
            // After the sign-in call, the next frame's Get opens the gate. Pass then has to log
            // HWPay exactly once.
            Host.Frame();
            Scenes.Tap(v._Get);
        }
        Pass();
        Assert.Single(Log, l => l.EndsWith(".HWPay()"));
        Assert.False(Unlocked);
    }

    [Fact]
    public void HuaWeiRestore()
    {
        var v = Offer(ExportType.HuaWeiFree);
        Scenes.Tap(v._Restore);
        // Restore shows the waiting object on the same tap.
        Assert.True(v._Waite.activeSelf);
    }

    [Fact]
    public void GateWrongAndClose()
    {
        Boot("E_1");
        int n = 0;
        App.MgrPrefab.CreateNumLockView(() => n++);
        var g = Gate();
        Scenes.Tap(g._Anses.First(a => a != Right(g)));
        // A wrong answer plays Shake, and the gate is destroyed on a frame after 0.58 s. Closing
        // destroys it on the next frame. Neither path runs the callback.
        Assert.True(Is(g, "Shake"));
        Host.Run(0.58f);
        Assert.True(g);
        Host.Frame();
        Assert.False(g);
        App.MgrPrefab.CreateNumLockView(() => n++);
        g = Gate();
        Scenes.Tap(g._Close);
        Host.Frame();
        Assert.False(g);
        Host.Run(1f);
        Assert.Equal(0, n);
    }

    [Theory]
    [InlineData(SystemLanguage.English)]
    [InlineData(SystemLanguage.Chinese)]
    public void Language(SystemLanguage language)
    {
        // The system language is set before Offer boots, so it chooses between the Chinese and
        // English objects in the view, the gate and the Title screen that loads 0.04 s after
        // Close.
        Application.systemLanguage = language;
        bool cn = language == SystemLanguage.Chinese;
        var v = Offer(ExportType.GoogleFree);
        Assert.Equal(cn, v._Chinese.activeSelf);
        Assert.Equal(!cn, v._English.activeSelf);
        Scenes.Tap(v._Get);
        var g = Gate();
        Assert.Equal(cn, g._HiCn.activeSelf);
        Assert.Equal(!cn, g._HiEn.activeSelf);
        Scenes.Tap(v._Close);
        Host.Run(0.04f);
        var t = Find<MS_Title>();
        Assert.Equal(cn, t._TitleCn.activeSelf);
        Assert.Equal(!cn, t._TitleEn.activeSelf);
    }
}
