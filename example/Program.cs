// Plays Unity's part for the menu scripts: builds the menu scene, runs Awake, Start and each
// frame's Update, and takes a player's taps as typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The order copies the engine's start-up: Build wires every field first, then each script in the
// scene's list gets Awake before any script gets Start.
Scene scene = Scene.Build();
bool quit = false;
// Application.Quit raises this event, so a command that quits stops the loop after its screen is
// shown, and OnDestroy and the save below still run.
Application.quitting += () => quit = true;
scene.Send("Awake");
scene.Send("Start");
Console.WriteLine(scene.Show());
string line;
// The loop also ends when input runs out, when ReadLine returns null.
while (!quit && (line = Console.ReadLine()) != null)
{
    // Commands reach the scripts through reflection, which wraps a script's exception in
    // TargetInvocationException, so the catch prints the inner message. A bad argument, such as a
    // word that int.Parse rejects, throws directly and has no inner exception.
    try
    {
        // Blank lines are skipped here because Command reads words[0], and a line with no words
        // would throw there.
        if (line.Trim() != "" && !scene.Command(line))
        {
            Console.WriteLine("Unknown command: " + line);
        }
    }
    catch (Exception e)
    {
        // As the engine does, a script's exception is logged and the game goes on.
        Console.WriteLine("Exception: " + (e.InnerException ?? e).Message);
    }
    // The screen is printed after every line, even an unknown or failing one.
    Console.WriteLine(scene.Show());
}
// On quitting, Unity destroys the scene and saves PlayerPrefs.
scene.Send("OnDestroy");
// The prefs live only in memory until Save writes them back to the file.
PlayerPrefs.Save();

public class Scene
{
    /// <summary>
    /// Show lists only these keys, in this order, and only those that are set.
    /// </summary>
    private static readonly string[] keys = { "Stars", "b", "skinAvailability", "NoAds", "NoMusic", "NoSound", "LogIn", "Score" };

    /// <summary>
    /// Add order is the order in which messages are sent and in which Command searches for a
    /// method. Objects that only carry components, such as texts and buttons, never get messages.
    /// </summary>
    public readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
    public menuScript menu;
    public Text best;
    public Transform drifter, spinner, player, follower;

    // The menu scene as the scripts' fields expect it, with blank placeholders for the art.
    public static Scene Build()
    {
        // Find searches this static list and returns the first match. Without the clear, a second
        // Build, as every test does, would find the objects of an earlier scene first, and "move
        // Player" would move an old player.
        GameObject.all.Clear();
        Scene scene = new Scene();
        // The audio object is not a script and gets no messages. Show finds it by name.
        new GameObject("AudioManager").AddComponent<AudioSource>();
        menuScript menu = scene.menu = scene.Add<menuScript>("Menu");
        // Only MenuPanel starts active, so a fresh scene shows "panels: MenuPanel".
        menu.MenuPanel = new GameObject("MenuPanel");
        menu.settings = Hidden("settings");
        menu.ballchanger = Hidden("ballchanger");
        menu.areyouwant = Hidden("areyouwant");
        (menu.Play = new GameObject("Play")).AddComponent<Animator>();
        // Each label is a child of its button's object, not a component on the button itself.
        menu.MusText = Child(menu.Music = new GameObject("Music"), "MusText").AddComponent<Text>();
        menu.SoundText = Child(menu.Sound = new GameObject("Sound"), "SoundText").AddComponent<Text>();
        menu.GPSText = Child(menu.GPS = new GameObject("GPS"), "GPSText").AddComponent<Text>();
        menu.nomoreads = new GameObject("nomoreads").AddComponent<Button>();
        menu.menuSound = new GameObject("menuSound").AddComponent<AudioSource>();
        // The prices array fixes how many skins there are. With three prices, skin i's price text
        // is prices[i], so skin 1 costs 100 and skin 2 costs 250.
        int[] prices = { 0, 100, 250 };
        menu.balls = new Image[prices.Length];
        menu.balls_b = new Button[prices.Length];
        menu.GOballs = new GameObject[prices.Length];
        for (int i = 0; i < prices.Length; i++)
        {
            menu.balls[i] = new GameObject("ball" + i).AddComponent<Image>();
            // Every ball starts grey. Show prints "white" only for an exact Color.white and "dim"
            // for any other colour.
            menu.balls[i].color = new Color(0.19f, 0.19f, 0.19f, 1);
            menu.balls_b[i] = new GameObject("buyball" + i).AddComponent<Button>();
            Child(menu.balls_b[i].gameObject, "price").AddComponent<Text>().text = prices[i].ToString();
            // The lock is each GOball's only child, which Show reads through GetChild(0).
            Child(menu.GOballs[i] = new GameObject("GOball" + i), "lock");
        }
        PurchaseManager store = scene.Add<PurchaseManager>("PurchaseManager");
        // These product ids must be set before Awake runs, because PurchaseManager's Awake adds
        // the products from these arrays.
        store.consumables = new[] { "100_stars" };
        store.nonConsumables = new[] { "no_more_ads" };
        scene.Add<addScipt>("Ads");
        scene.best = scene.Add<maxScore>("Best").gameObject.AddComponent<Text>();
        scene.drifter = scene.Add<ClickObj>("ClickObj").transform;
        ColorChacnger spinner = scene.Add<ColorChacnger>("Spinner");
        // The spinner test's numbers rest on this value: 31 frames at 90 give 46.5.
        spinner.speed = 90;
        scene.spinner = spinner.transform;
        FollowPlayer follower = scene.Add<FollowPlayer>("Follower");
        scene.follower = follower.transform;
        // The player and FollowPlayer's player field share one Transform, so "move Player" moves
        // the object that the follower reads.
        scene.player = follower.player = new GameObject("Player").transform;
        return scene;
    }

    private T Add<T>(string name) where T : MonoBehaviour, new()
    {
        T script = new GameObject(name).AddComponent<T>();
        scripts.Add(script);
        return script;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static GameObject Hidden(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    // A message to every script, as the engine sends it; Update only to active ones.
    public void Send(string message)
    {
        // Only non-public instance methods are looked up. A script with no method of that name is
        // passed over by the ?. call.
        foreach (MonoBehaviour script in scripts.Where(s => message != "Update" || s.gameObject.activeSelf))
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }

    // Frames of 1/60 s, in real time as on the device.
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The integer division sleeps 16 ms, while the frame time is set to exactly 1/60 s.
            // Movement per frame stays fixed, and background work, such as an ad's delayed load,
            // still gets real time to finish.
            Thread.Sleep(1000 / 60);
            Time.unscaledDeltaTime = 1 / 60f;
            Send("Update");
            // The key is cleared after the first frame, so each "key" command reaches one frame's
            // Update only.
            Input.keyDown = null;
        }
    }

    // One typed command: frames, key, move, or a tap on the button bound to a script's public
    // method. False when it is unknown.
    public bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames":
                Frames(int.Parse(words[1]));
                return true;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(words[1]);
                return true;
            case "move":
                GameObject.Find(words[1]).transform.position = new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0);
                return true;
        }
        // This finds the first script, in Add order, with a public method of that exact,
        // case-sensitive name that it declares itself and whose parameter count matches the words.
        // For example, "ballChanger 2" finds a one-parameter method and converts "2" to that
        // parameter's type.
        foreach (MonoBehaviour script in scripts)
        {
            MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            ParameterInfo[] parameters = method?.GetParameters();
            if (parameters?.Length == words.Length - 1)
            {
                object result = method.Invoke(script, parameters.Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
                // A void method returns null, so only real results are printed.
                if (result != null)
                {
                    Console.WriteLine(result);
                }
                return true;
            }
        }
        return false;
    }

    // What a player would see.
    public string Show()
    {
        // Open panels are always listed in this fixed order, whatever order they were opened in.
        IEnumerable<GameObject> panels = new[] { menu.MenuPanel, menu.settings, menu.ballchanger, menu.areyouwant }.Where(p => p.activeSelf);
        IEnumerable<string> skins = menu.balls.Select((ball, i) => $"{i} {(ball.color == Color.white ? "white" : "dim")}"
            + (menu.GOballs[i].transform.GetChild(0).gameObject.activeSelf ? " locked" : ""));
        return $"panels: {string.Join(", ", panels.Select(p => p.name))} | {menu.MusText.text} | {menu.SoundText.text} | {menu.GPSText.text?.Replace('\n', ' ')}\n"
            + $"skins: {string.Join(", ", skins)} | no-ads button {(menu.nomoreads.interactable ? "on" : "off")} | {best.text?.Replace('\n', ' ')}\n"
            + $"prefs: {string.Join(" ", keys.Where(PlayerPrefs.HasKey).Select(k => k + "=" + PlayerPrefs.GetInt(k)))}\n"
            + $"music muted {GameObject.Find("AudioManager").GetComponent<AudioSource>().mute}, sound paused {AudioListener.pause}, time scale {Time.timeScale}\n"
            + $"drifter ({drifter.position.x:0.##}, {drifter.position.y:0.##}), spinner {spinner.eulerAngles.z:0.#} deg, player y {player.position.y}, follower y {follower.position.y}";
    }
}
