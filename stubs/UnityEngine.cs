// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not the
// engine, only the members that the scripts call, so that they run under the example's host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        // Every object of the loaded scene, for Find.
        public static readonly List<GameObject> all = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the object's own active flag is checked here. Unity's Find also skips an object
        /// whose parent is inactive.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.activeSelf && o.name == name);
    }

    public class Component
    {
        public GameObject gameObject;
        public string name;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        // The object itself first, then its children, depth first.
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Unlike Unity, the child is only added to the new parent's list. It keeps any earlier
        /// parent's entry and holds no link back to its parent.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => position += translation;

        /// <summary>
        /// Angles are simply added, so they can pass 360 or go below 0. Unity keeps eulerAngles
        /// between 0 and 360.
        /// </summary>
        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // Like the engine's integer overload: max is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        // The frame's real time, set by the host each frame.
        public static float unscaledDeltaTime;
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    // Kept as "key=value" lines in PlayerPrefs.txt in the working folder, as the engine keeps them
    // on the device.
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static readonly Dictionary<string, int> prefs = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => prefs.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // The key that the host holds down for the current frame.
        public static KeyCode? keyDown;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public class AudioSource : Component
    {
        public bool mute;

        public void Play() => Debug.Log("(" + name + " plays)");
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Animator : Component
    {
        private string state;

        public void Play(string stateName) => state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public record struct AnimatorStateInfo(string state)
    {
        public bool IsName(string name) => name == state;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("The application quits");
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log("Opens " + url);
    }

    // Google Play sign-in stands behind this; the stand-in's player always signs in.
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowAchievementsUI() => Debug.Log("Google Play shows the achievements");

        public static void ShowLeaderboardUI() => Debug.Log("Google Play shows the leaderboard");
    }

    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Google Play signs the player in");
            callback(true);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The game itself, scene 2, is not part of this code: the index is only remembered.
        public static int loadedScene;

        public static void LoadScene(int sceneBuildIndex)
        {
            loadedScene = sceneBuildIndex;
            Debug.Log("Loads scene " + sceneBuildIndex);
        }
    }
}
