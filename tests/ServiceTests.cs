/*
 * Exercises the game's network, payment-callback, rating, back-key and prefab-loading code.
 * AdServer is an xUnit class fixture shared by the ServiceTests instances. It starts a Python
 * script on a free loopback port, waits until the port accepts connections, routes HttpClient
 * traffic through it as a proxy and collects the script's output lines so tests can check which
 * requests arrived. Tests set PlayerPrefs, Application values or UnlockView._CountryCode before
 * Boot, deliver native callback names with SendMessage, then step time and assert on objects and
 * the Log. MakeAdButton and MakeRate assemble the components those behaviours need.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The ad and restore server stand-in on a free port, with the game's HTTP pointed at it.
public sealed class AdServer : IDisposable
{
    readonly Process m_Server;
    /// <summary>
    /// Captured at construction so that Dispose can put back whatever proxy was set before the
    /// server started.
    /// </summary>
    readonly IWebProxy m_Proxy = HttpClient.DefaultProxy;
    /// <summary>
    /// Lines are added from the process output thread and read by Saw on the test thread, so both
    /// lock on this list.
    /// </summary>
    readonly List<string> m_Lines = new List<string>();

    public AdServer()
    {
        // Port 0 makes the OS pick a free port. The listener is stopped so the script can bind
        // that port itself.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string dir = AppContext.BaseDirectory;
        // Walks up from the test binary's directory until it finds the script.
        while (!File.Exists(Path.Combine(dir, "stubs/adserver/server.py")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
        info.ArgumentList.Add(Path.Combine(dir, "stubs/adserver/server.py"));
        info.ArgumentList.Add(port.ToString());
        // Makes Python write UTF-8, matching StandardOutputEncoding so non-ASCII lines decode
        // correctly.
        info.Environment["PYTHONIOENCODING"] = "utf-8";
        m_Server = Process.Start(info);
        // The handler is attached before BeginOutputReadLine. A null Data marks end of stream and
        // is skipped.
        m_Server.OutputDataReceived += (s, e) => { lock (m_Lines) if (e.Data != null) m_Lines.Add(e.Data); };
        m_Server.BeginOutputReadLine();
        // Retries the connection every 50 ms. Once i reaches 100, about 5 s, the filter no longer
        // matches and the SocketException leaves the constructor.
        for (int i = 0; ; i++)
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) when (i < 100) { Thread.Sleep(50); }
        // The proxy is switched only after the server accepts connections, so no game request goes
        // to a closed port.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    public bool Saw(string text)
    {
        // Output arrives asynchronously, so this polls for up to 3000 ms and returns false if no
        // line contains the text.
        return SpinWait.SpinUntil(() => { lock (m_Lines) return m_Lines.Exists(l => l.Contains(text)); }, 3000);
    }

    public void Dispose()
    {
        m_Server.Kill();
        m_Server.Dispose();
        HttpClient.DefaultProxy = m_Proxy;
    }
}

/// <summary>
/// IClassFixture gives every test in this class the same AdServer, built once and disposed after
/// the last test.
/// </summary>
public class ServiceTests : World, IClassFixture<AdServer>
{
    readonly AdServer m_Server;

    public ServiceTests(AdServer server)
    {
        m_Server = server;
    }

    static void Pass()
    {
        GameObject ans = Right(Gate());
        // Here the answer is pressed and released explicitly. 0.6 s covers the gate's delay before
        // its callback runs.
        UICamera.Notify(ans, "OnPress", true);
        UICamera.Notify(ans, "OnPress", false);
        Host.Run(0.6f);
    }

    static AdButton MakeAdButton()
    {
        // The button carries a UITexture and a BoxCollider2D so it can be drawn and tapped. The
        // tween starts disabled, so CrossPromotion can tell when AdButton turns it on after
        // loading.
        var ad = Scenes.Make("AdButton", Find<UIRoot>().transform).AddComponent<AdButton>();
        ad._Button = Scenes.Make("Button", ad.transform, typeof(UITexture), typeof(BoxCollider2D));
        ad._Tween = ad.gameObject.AddComponent<TweenPosition>();
        ad._Tween.enabled = false;
        return ad;
    }

    static Rate MakeRate()
    {
        var rate = Scenes.Make("Rate", null, typeof(Rate)).GetComponent<Rate>();
        rate.OK = Scenes.Make("OK", rate.transform, typeof(BoxCollider2D));
        // OK starts inactive so the test can see whether Rate activates it. Wake and one frame let
        // the game objects start up.
        rate.OK.SetActive(false);
        rate._Chinese = Scenes.Make("Chinese", rate.transform, typeof(SkeletonAnimation));
        rate._English = Scenes.Make("English", rate.transform, typeof(SkeletonAnimation));
        Scenes.Wake();
        Host.Frame();
        return rate;
    }

    // The Android side's callbacks reach the App object by name, as UnitySendMessage sends them.
    [Theory]
    [InlineData("PaySuccess", "true", true, true)]
    [InlineData("PaySuccess", "false", false, false)]
    [InlineData("CheckPayResultInfo", "true", true, false)]
    public void PayResult(string call, string result, bool unlocks, bool closes)
    {
        Boot("E_2");
        Host.Run(3.1f);
        GameObject view = Find<UnlockView>().gameObject;
        // PaySuccess "true" unlocks all four islands and closes the view; "false" changes nothing.
        // CheckPayResultInfo "true" unlocks but leaves the view open and dragging off.
        App.MgrUnlock.SendMessage(call, result);
        Host.Frame();
        for (int i = 0; i < 4; i++)
            Assert.Equal(unlocks || i == 0, App.MgrData._IslandUnlock[i]);
        Assert.Equal(closes, view == null);
        Assert.Equal(closes, Find<Dino>().GetComponent<UIDragObject>().enabled);
    }

    [Theory]
    [InlineData(ExportType.HuaWeiFree, 0, "r1", true)]
    [InlineData(ExportType.GoogleFree, 0, "r1", false)]
    [InlineData(ExportType.HuaWeiFree, 1, "r1", false)]
    [InlineData(ExportType.HuaWeiFree, 3, "r1", false)]
    [InlineData(ExportType.HuaWeiFree, 0, null, false)]
    public void HWRestore(ExportType export, int unlocked, string requestId, bool asks)
    {
        // HWCheckPay is called at boot with the saved RequestId only for HuaWeiFree, with no
        // island beyond 0 open, and with a RequestId stored. Setting index 0 matches its default.
        new IslandUnLock()[unlocked] = true;
        if (requestId != null)
            PlayerPrefs.SetString("RequestId", requestId);
        Boot(null, export);
        Assert.Equal(asks, Log.Exists(l => l.Contains("HWCheckPay(")));
        Assert.Equal(asks, Log.Contains("Log: AndroidJavaObject currentActivity.HWCheckPay(r1)"));
    }

    [Fact]
    public void HWCheckRestore()
    {
        Boot("E_2", ExportType.HuaWeiFree);
        App.MgrData.SendMessage("HWUserName", "kid");
        Host.Run(3.1f);
        var view = Find<UnlockView>();
        Scenes.Tap(view._Restore);
        Host.Frame();
        Assert.True(view._Waite.activeSelf);
        // The restore POST carries the user name sent earlier and the configured product name.
        Assert.True(m_Server.Saw("POST http://hwrestore.example/recoveryBuy buyUser=kid productName=" + App.MgrData._HWMessage.ProductName));
        // The waiting object stays up until between 2.8 s and 3.0 s after the tap, and no island
        // unlocks.
        Host.Run(2.8f);
        Assert.True(view._Waite.activeSelf);
        Host.Run(0.2f);
        Assert.False(view._Waite.activeSelf);
        Assert.False(App.MgrData._IslandUnlock[1]);
    }

    [Fact]
    public void KeptAcrossStarts()
    {
        Boot();
        App.MgrData.SendMessage("HWSignIn", "true");
        App.MgrData.SendMessage("HWUserName", "kid");
        App.MgrUnlock.SendMessage("CheckPayResultInfo", "true");
        Assert.Equal("true", App.MgrData._HWMessage.SignIn);
        Assert.Equal("kid", App.MgrData._HWMessage.UserName);
        // After Reset the game starts again. The unlock and user name must come back from stored
        // preferences, so E_4 shows no offer.
        Host.Reset();
        Boot("E_4");
        Host.Run(3.1f);
        Assert.Null(Find<UnlockView>());
        Assert.Equal("kid", PlayerPrefs.GetString("HWUserName"));
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, 101, "", "us", 102, "market://details?id=com.example.app102")]
    [InlineData(ExportType.GoogleFree, 103, "", "us", 101, "market://details?id=com.example.app101")]
    [InlineData(ExportType.GooglePaid, 101, "", "us", 102, "market://details?id=com.example.app102")]
    [InlineData(ExportType.AmazonFree, 101, "", "us", 102, "amzn://apps/android?p=com.example.app102")]
    [InlineData(ExportType.AmazonPaid, 101, "", "us", 102, "amzn://apps/android?p=com.example.app102")]
    [InlineData(ExportType.HuaWeiFree, 101, "", "cn2", 103, "appmarket://details?id=com.example.app103")]
    [InlineData(ExportType.HuaWeiPaid, 101, "", "cn2", 103, "appmarket://details?id=com.example.app103")]
    [InlineData(ExportType.ApplePay, 101, "", "us2", 102, "itms-apps://itunes.apple.com/app/id900000102")]
    [InlineData(ExportType.ApplePay, 101, "CN", "cn", 102, "itms-apps://itunes.apple.com/app/id900000102")]
    public void CrossPromotion(ExportType export, int self, string country, string host, int app, string url)
    {
        // The country code is static, so it is set before Boot and cleared at the end. The rows
        // show the promoted app is another one than _AppID: 101 gets 102, and 103 gets 101. The ad
        // host depends on the export and the country.
        UnlockView._CountryCode = country;
        // The screen height drives the texture and clip sizes asserted below.
        Screen.height = 512;
        Boot("Title", export);
        App.MgrConfig._AppID = self;
        AdButton ad = MakeAdButton();
        Host.Run(0.2f);
        var tex = ad._Button.GetComponent<UITexture>();
        Assert.Equal(new[] { 100, 50 }, new[] { tex.width, tex.height });
        Assert.True(ad._Tween.enabled);
        Assert.Contains("Log: http://" + host + ".brinebex.example/ad/Texture/Button" + app + "En.png", Log);
        Scenes.Tap(ad._Button);
        Host.Run(0.2f);
        var view = Find<AdView>();
        AdItem[] items = view.GetComponentsInChildren<AdItem>();
        Assert.Equal(2, items.Length);
        // Only two of the five children under _MoveView are AdItem.
        Assert.Equal(5, view._MoveView.transform.childCount);
        Assert.All(items, i => Assert.Equal(400, i.GetComponent<UITexture>().width));
        Assert.Equal(new Vector4(0, -286, 2000, 452), view.GetComponent<UIPanel>().baseClipRegion);
        // Taps the item with the highest local y. After the gate, the app's store URL for this
        // export is opened.
        Scenes.Tap(items.OrderBy(i => i.transform.localPosition.y).Last().gameObject);
        Pass();
        Assert.Contains("Log: Application.OpenURL " + url, Log);
        UICamera.Notify(view._Close, "OnPress", true);
        Host.Frame();
        Assert.True(view == null);
        UnlockView._CountryCode = string.Empty;
    }

    // The config download fails: with no config had before, the button goes away; a random
    // config that leaves no app for this store, or lists none, opens an empty ad list.
    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 2)]
    [InlineData(true, 0)]
    public void AdConfigFails(bool had, int max)
    {
        var item = new AdItemMessage { AppID = 102, RandomAd = true, AppleAdd = "itms-apps://itunes.apple.com/app/id900000102" };
        // AdView.Message is static. Setting it before Boot stands for a config kept from an
        // earlier download. With one held, both an ad limit of 2 and a limit of 0 still end in an
        // empty list.
        AdView.Message = had ? new AdMessage { Type = 1, GoogleMaxNum = max, ADItemMessages = new List<AdItemMessage> { item } } : null;
        IWebProxy proxy = HttpClient.DefaultProxy;
        // Nothing listens on port 1.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        try
        {
            Boot("Title");
            AdButton ad = MakeAdButton();
            Host.Run(0.2f);
            Assert.Equal(had, ad != null);
            if (had)
            {
                Scenes.Tap(ad._Button);
                Host.Frame();
                Assert.Empty(Find<AdView>().GetComponentsInChildren<AdItem>());
            }
            // The failed download must be handled without any exception reaching the log.
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
        }
    }

    [Fact]
    public void NoNetwork()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Boot("Title");
        AdButton ad = MakeAdButton();
        Host.Frame();
        // With no reachability the button is destroyed within one frame.
        Assert.True(ad == null);
    }

    [Theory]
    [InlineData(ExportType.GoogleFree)]
    [InlineData(ExportType.GooglePaid)]
    [InlineData(ExportType.AmazonFree)]
    [InlineData(ExportType.AmazonPaid)]
    [InlineData(ExportType.HuaWeiFree)]
    [InlineData(ExportType.HuaWeiPaid)]
    [InlineData(ExportType.ApplePay)]
    public void RateOk(ExportType export)
    {
        // A count of 2 before Boot is enough for the dialog to show (see RateFromThirdStart).
        PlayerPrefs.SetInt("RateInterval", 2);
        Boot("Title", export);
        Rate rate = MakeRate();
        Assert.True(rate.OK.activeSelf && rate._English.activeSelf && !rate._Chinese.activeSelf);
        Assert.Equal("chuxian", rate._English.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Name);
        Scenes.Tap(rate.OK);
        Pass();
        // The field name is built from the enum name, so each ExportType needs a matching _RateUrl
        // field on MgrConfig.
        var url = typeof(MgrConfig).GetField("_RateUrl" + export).GetValue(App.MgrConfig);
        Assert.Contains("Log: Application.OpenURL " + url, Log);
        // After OK leads to the store, RateInterval is stored as -3 and the Rate object is
        // destroyed.
        Assert.Equal(-3, PlayerPrefs.GetInt("RateInterval"));
        Assert.True(rate == null);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void RateFromThirdStart(int count, bool shown)
    {
        PlayerPrefs.SetInt("RateInterval", count);
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        Boot("Title");
        Rate rate = MakeRate();
        // Each boot adds one to the stored count. A stored 1 becomes 2 and the dialog stays
        // hidden; a stored 2 becomes 3 and it shows.
        Assert.Equal(count + 1, PlayerPrefs.GetInt("RateInterval"));
        Assert.Equal(shown, rate.OK.activeSelf);
        Assert.Equal(shown, rate._Chinese.activeSelf);
        Assert.False(rate._English.activeSelf);
    }

    [Theory]
    [InlineData(QuitApp.BackType.Quit, "E_1")]
    [InlineData(QuitApp.BackType.Title, "Title")]
    [InlineData(QuitApp.BackType.Defult, "Title")]
    public void BackKey(QuitApp.BackType type, string scene)
    {
        Boot("E_1");
        var quit = Scenes.Make("QuitApp", null, typeof(QuitApp)).GetComponent<QuitApp>();
        // _BackType is private, so it is set by reflection before Wake lets QuitApp start up.
        typeof(QuitApp).GetField("_BackType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(quit, type);
        Scenes.Wake();
        Host.Run(0.1f);
        Assert.Equal("E_1", SceneManager.GetActiveScene().name);
        // Escape is held for exactly one frame. Quit logs Application.Quit and stays on E_1, while
        // Title and Defult load Title.
        Host.SetKey(KeyCode.Escape, true);
        Host.Frame();
        Host.SetKey(KeyCode.Escape, false);
        Host.Run(0.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(type == QuitApp.BackType.Quit, Log.Contains("Log: Application.Quit"));
    }

    [Fact]
    public void Prefabs()
    {
        string res = Path.Combine(AppContext.BaseDirectory, "Resources", "Prefab"), bundle = Path.Combine(Application.streamingAssetsPath, "Box");
        Directory.CreateDirectory(res);
        Directory.CreateDirectory(bundle);
        // The two sources hold different positions so the test can tell which one Create used.
        File.WriteAllText(Path.Combine(res, "Box.json"), "{ \"name\": \"Box\", \"position\": [1, 2, 0] }");
        File.WriteAllText(Path.Combine(bundle, "Box.json"), "{ \"name\": \"Box\", \"position\": [3, 4, 0] }");
        try
        {
            Boot("Title");
            var parent = new GameObject("Parent");
            parent.transform.position = new Vector3(5, 0, 0);
            GameObject a = null, b = null, c = null, d = null;
            App.MgrPrefab.Create(parent, "Box", go => a = go);
            // Without a source argument Create reads from Resources. The bundle copy sits 5 to the
            // right of its source position, as does the Resources copy: (1,2) becomes (6,2) and
            // (3,4) becomes (8,4), matching the parent's x of 5.
            App.MgrPrefab.Create(parent, "Box", go => b = go, PrefabFrom.AssetBundle);
            App.MgrPrefab.Create(null, "Box", go => c = go);
            App.MgrPrefab.Create(null, "Box", go => d = go);
            Host.Frame();
            Assert.True(a.transform.parent == parent.transform && b.transform.parent == parent.transform);
            Assert.Equal(new Vector3(6, 2, 0), a.transform.position);
            Assert.Equal(new Vector3(8, 4, 0), b.transform.position);
            // UnloadImmediate without a delay destroys the object at once. Unload destroys it
            // within 0.48 s. The 0.5 s delayed forms survive 0.48 s and are gone one frame later.
            App.MgrPrefab.UnloadImmediate(b);
            Assert.True(b == null);
            App.MgrPrefab.Unload(a);
            App.MgrPrefab.Unload(c, 0.5f);
            App.MgrPrefab.UnloadImmediate(d, 0.5f);
            Host.Run(0.48f);
            Assert.True(a == null && c != null && d != null);
            Host.Frame();
            Assert.True(c == null && d == null);
            Transform ui = Find<UIRoot>().transform;
            // Both UI views are created under UIRoot, even with a null callback.
            Assert.Equal(ui, App.MgrPrefab.CreateNumLockView(null).transform.parent);
            Assert.Equal(ui, App.MgrPrefab.CreateUnlockView(null).transform.parent);
        }
        finally
        {
            File.Delete(Path.Combine(res, "Box.json"));
            Directory.Delete(bundle, true);
            // Removes the created folders only if they are empty, so other content there is left
            // alone.
            foreach (string dir in new[] { res, Application.streamingAssetsPath })
                if (!Directory.EnumerateFileSystemEntries(dir).Any())
                    Directory.Delete(dir);
        }
    }
}
