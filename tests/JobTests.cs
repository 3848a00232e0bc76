/*
 * Runs the example's menu scene under xUnit, one behaviour per test, checking the text that Show
 * prints, the prefs and the console output. Each test opens a fresh scene through Open, which
 * clears the prefs, rebuilds the scene, and sends Awake and Start. The test then drives the scene
 * with the same commands and frames that the example's player types. Printed captures console
 * output, which includes Debug.Log in the stubs. Static state that Build leaves alone is set or
 * cleared by the tests that depend on it, such as the time scale, the store's pays flag and the
 * event handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static (PlayerPrefs, time scale, the objects Find sees), so one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // A new menu scene, started as the example starts it, from the given saved PlayerPrefs.
    private static Scene Open(params (string key, int value)[] prefs)
    {
        // Only the prefs in memory are cleared, and no test calls Save, so the file is never
        // rewritten.
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Scene scene = Scene.Build();
        scene.Send("Awake");
        scene.Send("Start");
        return scene;
    }

    private static string Printed(Action action)
    {
        // Everything written through Console during the action goes into the StringWriter, then
        // the old writer is put back.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        action();
        Console.SetOut(console);
        return printed.ToString();
    }

    private static int Pref(string key) => PlayerPrefs.GetInt(key);

    [Fact]
    public void MenuStartUpShowsTheSavedSettings()
    {
        // The scale is set to 0 before start-up, and the expected screen shows 1 afterwards.
        Time.timeScale = 0;
        Scene scene = Open(("LogIn", 1), ("NoSound", 1), ("NoMusic", 1), ("b", 2), ("skinAvailability", 5));
        Assert.StartsWith("panels: MenuPanel | MUSIC OFF | SOUND OFF | LOG OUT GOOGLE PLAY\nskins: 0 dim, 1 dim locked, 2 white | no-ads button on", scene.Show());
        // NoAds was not among the given prefs but appears as 0, set during start-up.
        Assert.Contains("NoAds=0 NoMusic=1 NoSound=1 LogIn=1\nmusic muted True, sound paused True, time scale 1", scene.Show());
    }

    [Fact]
    public void StoredAdRemovalIsKeptAndHidesTheBanner()
    {
        // Three fresh scenes are checked: a default start loads the banner, OnDestroy removes it,
        // and a stored NoAds of 111 prints no banner at all.
        Assert.Contains("Banner ad ca-app-pub-0000000000000000/0000000000 shows at the Bottom", Printed(() => Open()));
        Assert.Contains("Banner ad removed", Printed(() => Open().Send("OnDestroy")));
        Scene scene = null;
        Assert.DoesNotContain("Banner", Printed(() => scene = Open(("NoAds", 111))));
        Assert.Contains("no-ads button off", scene.Show());
        Assert.Contains("NoAds=111", scene.Show());
    }

    [Fact]
    public void MusicAndSoundToggle()
    {
        Scene scene = Open();
        Assert.Contains("(menuSound plays)", Printed(() => scene.Command("OnClickMusic")));
        scene.Command("OnClickSound");
        Assert.StartsWith("panels: MenuPanel | MUSIC OFF | SOUND OFF", scene.Show());
        Assert.Contains("NoMusic=1 NoSound=1\nmusic muted True, sound paused True", scene.Show());
        scene.Command("OnClickMusic");
        scene.Command("OnClickSound");
        Assert.StartsWith("panels: MenuPanel | MUSIC ON | SOUND ON", scene.Show());
        Assert.Contains("NoMusic=0 NoSound=0\nmusic muted False, sound paused False", scene.Show());
    }

    [Fact]
    public void GooglePlaySignsInAndOutAndShowsItsScreens()
    {
        Scene scene = Open();
        Assert.Contains("signs the player in", Printed(() => scene.Command("OnClickGPS")));
        Assert.Contains("LOG OUT GOOGLE PLAY", scene.Show());
        Assert.Equal(1, Pref("LogIn"));
        Assert.Contains("signs the player out", Printed(() => scene.Command("OnClickGPS")));
        Assert.Contains("LOG IN GOOGLE PLAY", scene.Show());
        Assert.Equal(0, Pref("LogIn"));
        Assert.Contains("shows the achievements", Printed(() => scene.Command("OnClickAchiv")));
        Assert.Contains("shows the leaderboard", Printed(() => scene.Command("OnClickLeader")));
    }

    [Fact]
    public void RewardedVideoGivesTenStarsOnTheNextFrame()
    {
        Scene scene = Open();
        using ManualResetEventSlim closed = new ManualResetEventSlim();
        // The stub loads the video on a thread-pool thread after 100 ms, so the handler can still
        // be attached after the click and catch the close. The wait is capped at 5 seconds.
        EventHandler<EventArgs> onClosed = (sender, args) => closed.Set();
        scene.Command("OnClickTenStars");
        RewardBasedVideoAd.Instance.OnAdClosed += onClosed;
        Assert.True(closed.Wait(TimeSpan.FromSeconds(5)));
        RewardBasedVideoAd.Instance.OnAdClosed -= onClosed;
        // When the video has closed, no stars are saved yet. They appear only after the next
        // frame's Update.
        Assert.Equal(0, Pref("Stars"));
        Assert.Equal(1, Time.timeScale);
        scene.Frames(1);
        Assert.Equal(10, Pref("Stars"));
    }

    [Fact]
    public void PurchasesGrantOnlyWhenPaid()
    {
        // Menus of earlier tests stay subscribed to the static events; drop them as if unloaded.
        foreach (FieldInfo handlers in typeof(PurchaseManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.Name.StartsWith("OnPurchase")))
        {
            handlers.SetValue(null, null);
        }
        Scene scene = Open();
        // With pays false the stub store declines both purchases, so nothing is granted and no
        // receipt is set.
        scene.Command("BuyProduct 100_stars");
        scene.Command("BuyProduct no_more_ads");
        Assert.Equal((0, 0), (Pref("Stars"), Pref("NoAds")));
        Assert.False(PurchaseManager.CheckBuyState("no_more_ads"));
        UnityPurchasing.pays = true;
        scene.Command("BuyProduct 100_stars");
        // A paid "100_stars" raises Stars from 0 to 100.
        Assert.Equal((100, 0), (Pref("Stars"), Pref("NoAds")));
        scene.Command("BuyProduct no_more_ads");
        UnityPurchasing.pays = false;
        // plus100 adds 100 more, so Stars reaches 200, while the earlier paid "no_more_ads" has
        // set NoAds to 111.
        scene.Command("plus100");
        Assert.Equal((200, 111), (Pref("Stars"), Pref("NoAds")));
        Assert.False(scene.menu.nomoreads.interactable);
        Assert.True(PurchaseManager.CheckBuyState("no_more_ads"));
    }

    [Fact]
    public void EscapeClosesSkinsThenSettingsThenExitPromptThenOpensIt()
    {
        Scene scene = Open();
        // Two expectations frame the sequence: Perehoddd isn't playing right after start-up, and
        // it plays once the three panels are opened.
        Assert.False(scene.menu.IsAnimationPlaying("Perehoddd"));
        scene.Command("OnClickBalls");
        scene.Command("onClickSettings");
        scene.Command("OnClickExit");
        Assert.True(scene.menu.IsAnimationPlaying("Perehoddd"));
        Assert.StartsWith("panels: settings, ballchanger, areyouwant |", scene.Show());
        // Each Escape needs a frame, because Update reads the key and Frames clears it. The panels
        // close topmost first: ballchanger, then settings, then areyouwant; a fourth Escape opens
        // the exit prompt.
        foreach (string open in new[] { "MenuPanel, settings, areyouwant", "MenuPanel, areyouwant", "MenuPanel", "areyouwant" })
        {
            scene.Command("key Escape");
            scene.Frames(1);
            Assert.StartsWith($"panels: {open} |", scene.Show());
        }
        scene.Command("OnClickBalls");
        scene.Command("OnClickNoExit");
        Assert.StartsWith("panels: MenuPanel |", scene.Show());
    }

    [Fact]
    public void PlayRateAndExitLeaveTheMenu()
    {
        Scene scene = Open();
        Assert.Contains("Opens https://play.google.com/store/apps/details?id=", Printed(() => scene.Command("OnClickRate")));
        Time.timeScale = 0;
        scene.Command("OnClickPlay");
        // The scale goes back from 0 to 1, and build index 2 is recorded as loaded.
        Assert.Equal((1, 2), (Time.timeScale, SceneManager.loadedScene));
        Assert.Contains("The application quits", Printed(() => scene.Command("OnClickYesExit")));
    }

    [Fact]
    public void SkinsAreChosenOrBoughtForTheirPrice()
    {
        Scene scene = Open(("Stars", 120));
        // Skin 2 costs 250, more than the 120 stars, so nothing changes.
        scene.Command("ballChanger 2");
        Assert.Contains("skins: 0 white, 1 dim locked, 2 dim locked", scene.Show());
        Assert.Contains("prefs: Stars=120 NoAds=0\n", scene.Show());
        // Skin 1 costs 100, which leaves 20 stars and unlocks it, but skin 0 stays chosen until a
        // second tap.
        scene.Command("ballChanger 1");
        Assert.Contains("skins: 0 white, 1 dim, 2 dim locked", scene.Show());
        Assert.Contains("prefs: Stars=20 skinAvailability=3 NoAds=0\n", scene.Show());
        scene.Command("ballChanger 1");
        Assert.Contains("skins: 0 dim, 1 white, 2 dim locked", scene.Show());
        Assert.Equal(1, Pref("b"));
    }

    [Fact]
    public void BestScoreShowsTheSavedScore()
    {
        Assert.Equal("BEST\n0", Open().best.text);
        Assert.Equal("BEST\n42", Open(("Score", 42)).best.text);
    }

    [Fact]
    public void ObjectsDriftSpinAndFollow()
    {
        Scene scene = Open();
        scene.Command("move Player 0 5");
        scene.Frames(1);
        Assert.Equal(new Vector3(0, 0, 0), scene.drifter.position);
        // Each call picks new speeds; all five pairs are zero once in 10^20 runs.
        float[] speeds = Enumerable.Range(0, 5).SelectMany(_ =>
        {
            Vector3 from = scene.drifter.position;
            scene.Command("StartMotion");
            scene.Frames(6);
            return new[] { (scene.drifter.position.x - from.x) * 10, (scene.drifter.position.y - from.y) * 10 };
        }).ToArray();
        Assert.Contains(speeds, speed => speed != 0);
        // Each recovered speed must be a whole number from -5 to 4, to three decimal places.
        Assert.All(speeds, speed => Assert.Equal(Math.Clamp(Math.Round(speed), -5, 4), speed, 3));
        // 46.5 is 90 × 31 frames × 1/60 s, that is 1 + 5 × 6 frames.
        Assert.Equal(46.5, scene.spinner.eulerAngles.z, 3);
        scene.spinner.GetComponent<ColorChacnger>().speed = -90;
        scene.Command("move Player 0 2");
        scene.Frames(30);
        // 30 frames at -90 take back 45 degrees: 46.5 - 45 = 1.5.
        Assert.Equal(1.5, scene.spinner.eulerAngles.z, 3);
        // The follower is expected to stay at 5 after the player is moved down to 2.
        Assert.Equal(5, scene.follower.position.y);
    }
}
