// Stand-in for the Unity engine: time, logging, saved prefs, JSON, resources and the plain
// components (audio, particles, physics data, camera, canvas). Physics is data only: nothing is
// simulated, and there is no sound device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json also fills properties and dictionaries, which Unity's JsonUtility,
        /// reading only serializable fields, leaves untouched.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    /// <summary>Kept in PlayerPrefs.json beside the program.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }
        /// <summary>
        /// Changes stay in memory until Save or DeleteAll writes the file; unlike Unity, nothing is
        /// written on quit, so unsaved values are lost.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(Prefs)); }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text; }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    /// <summary>
    /// A registered prefab; else a TextAsset from a file under the output's Resources folder; else,
    /// for art and sound, a blank placeholder named after the path (the art is not in the repository).
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (loaded.TryGetValue(path + systemTypeInstance, out asset)) return asset;
            Func<GameObject> builder;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (Engine.prefabs.TryGetValue(path, out builder)) asset = GameObject.Prefab(Path.GetFileName(path), builder);
            else if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset { text = File.ReadAllText(file) };
            else if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(AudioClip)) asset = (Object)Activator.CreateInstance(systemTypeInstance);
            else return null;
            asset.name = asset.name ?? path;
            return loaded[path + systemTypeInstance] = asset;
        }

        /// <summary>
        /// Always empty here; Unity returns every asset of that type at the path.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool playOnAwake = true;
        float startTime = float.NegativeInfinity;

        void Awake() { if (playOnAwake) Play(); }
        // As in Unity, a system on an inactive object does not play.
        public void Play() { if (gameObject.activeInHierarchy) startTime = Time.time; }
        public bool isStopped { get { return Time.time - startTime >= duration; } }
    }

    public class Renderer : Component { public int sortingOrder; }
    public class Camera : Behaviour { public float fieldOfView = 60; }
    public class Canvas : Behaviour { public bool overrideSorting; public int sortingOrder; }
    public class CanvasGroup : Component { public float alpha = 1; }
    public class Rigidbody : Component { }
    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class DistanceJoint2D : Behaviour { public Rigidbody2D connectedBody; public float distance; }
    public class Collider2D : Behaviour { public Vector2 offset; }
    public class BoxCollider2D : Collider2D { public Vector2 size; }

    public class Texture : Object { public int width, height; }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        /// <summary>A pixel outside the texture is ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        /// <summary>
        /// Does nothing here; in Unity it uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }
}
