// Stand-in for the Unity engine: time, screen, input, logging, saved settings, resources and the network ping.
using System.Net;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Time
    {
        public static float time, deltaTime, timeSinceLevelLoad;
        public static int frameCount;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class Application
    {
        public static bool runInBackground;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    // The host sets the touches and keys of the next frame; they are cleared after it.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    // Kept in a JSON file, so a second start sees them; the file is named by PLAYERPREFS_FILE.
    public static class PlayerPrefs
    {
        public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        static Dictionary<string, string> Read() => File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static string GetString(string key) => Read().GetValueOrDefault(key, "");

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    // Reads the Resources folder beside the program: .wav clips, .mat materials, .png/.jpg textures and
    // .prefab trees (one object a line: two spaces a level, its name, then its component types).
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return Path.GetExtension(file) switch
            {
                ".wav" => new AudioClip { name = path },
                ".mat" => new Material { name = path },
                ".png" or ".jpg" => Texture2D.Decode(File.ReadAllBytes(file), path),
                ".prefab" => Prefab(File.ReadAllLines(file)),
                _ => null,
            };
        }

        static GameObject Prefab(string[] lines)
        {
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] words = line.Trim().Split(' ');
                GameObject g = new GameObject(words[0]);
                if (depth == 0)
                {
                    g.transform.Detach();
                    g.asset = true;
                }
                else
                    g.transform.SetParent(levels[depth - 1].transform);
                foreach (string type in words.Skip(1))
                    g.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == type));
                levels.RemoveRange(depth, levels.Count - depth);
                levels.Add(g);
            }
            return levels[0];
        }
    }

    // A real ICMP echo; Unity's Ping takes an IP address only, so anything else never answers.
    public sealed class Ping
    {
        volatile bool done;

        public Ping(string address)
        {
            if (IPAddress.TryParse(address, out IPAddress ip))
                new System.Net.NetworkInformation.Ping().SendPingAsync(ip, 5000).ContinueWith(t => done = t.IsCompletedSuccessfully && t.Result.Status == System.Net.NetworkInformation.IPStatus.Success);
        }

        public bool isDone => done;
    }
}
