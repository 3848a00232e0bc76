using UnityEngine;
using Xunit;

// The engine's state is static (PlayerPrefs, time scale, the objects Find sees), so one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // A new menu scene, started as the example starts it, from the given saved PlayerPrefs.
    private static Scene Open(params (string key, int value)[] prefs)
    {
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

    [Fact]
    public void MenuStartUpShowsTheSavedSettings()
    {
        Time.timeScale = 0;
        Scene scene = Open(("LogIn", 1), ("NoSound", 1), ("NoMusic", 1), ("b", 2), ("skinAvailability", 5));
        Assert.StartsWith("panels: MenuPanel | MUSIC OFF | SOUND OFF | LOG OUT GOOGLE PLAY\nskins: 0 dim, 1 dim locked, 2 white | no-ads button on", scene.Show());
        Assert.Contains("NoAds=0 NoMusic=1 NoSound=1 LogIn=1\nmusic muted True, sound paused True, time scale 1", scene.Show());
    }
}
