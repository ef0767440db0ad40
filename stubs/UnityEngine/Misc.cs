// Stand-in for the Unity engine (UnityEngine.dll), which is not rebuilt here: Application, Time,
// Debug, PlayerPrefs (kept in a plain file), Resources (read from src/Assets/Resources) and WWW.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Fixed at true. In Unity this is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>BS_DATA_PATH, else ~/.config/unity3d/bsGame: PlayerPrefs and save files live here.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("BS_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                    {
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/bsGame");
                    }
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            time += dt;
        }

        internal static void Reset()
        {
            time = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>Kept as "key=value" lines in PlayerPrefs.txt under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) { values[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n"); }
                        }
                    }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every SetInt or SetString. Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in Values) { sb.Append(p.Key).Append('=').Append(p.Value.Replace("\n", "\\n")).Append('\n'); }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Not Unity's surface: the folders that stand for Resources. The first is the first
        /// src/Assets/Resources found above the engine's assembly; a host may add more.
        /// </summary>
        public static readonly List<string> Folders = new List<string>();

        static Resources()
        {
            for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(typeof(Resources).Assembly.Location)); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src/Assets/Resources");
                if (Directory.Exists(p)) { Folders.Add(p); break; }
            }
        }

        public static Object Load(string path)
        {
            Object o;
            if (loaded.TryGetValue(path, out o) && o != null) { return o; }
            string file = Find(path);
            if (file == null) { return null; }
            o = Read(file);
            o.name = Path.GetFileNameWithoutExtension(file);
            loaded[path] = o;
            return o;
        }

        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return type.IsInstanceOfType(o) ? o : null;
        }

        /// <summary>
        /// An empty body that frees nothing and returns void. Unity's version unloads unreferenced
        /// assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static string Find(string path)
        {
            foreach (string folder in Folders)
            {
                string dir = Path.GetDirectoryName(Path.Combine(folder, path));
                if (!Directory.Exists(dir)) { continue; }
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) { return f; }
                }
            }
            return null;
        }

        static Object Read(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                    // Placeholder art: a white texture of the file's size (PNG header).
                    Texture2D tex = new Texture2D(ReadBigEndian(data, 16), ReadBigEndian(data, 20));
                    Color[] white = new Color[tex.width * tex.height];
                    for (int i = 0; i < white.Length; i++) { white[i] = Color.white; }
                    tex.SetPixels(white);
                    return tex;
                case ".wav":
                    // Samples: the data after the 44-byte header over the block size (header offset 32).
                    return AudioClip.Create(null, (data.Length - 44) / Math.Max((short)1, BitConverter.ToInt16(data, 32)), 1, BitConverter.ToInt32(data, 24), false);
                case ".mat":
                    return new Material((Shader)null);
                case ".prefab":
                    return Prefab.Read(File.ReadAllLines(file, Encoding.UTF8), file);
                default:
                    return new TextAsset { text = new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') };
            }
        }

        static int ReadBigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
    }

    /// <summary>A real HTTP GET on a thread of its own.</summary>
    public class WWW
    {
        volatile bool done;

        public WWW(string url)
        {
            new Thread(() =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        text = Encoding.UTF8.GetString(client.DownloadData(url));
                    }
                }
                catch (Exception)
                {
                    text = string.Empty;
                }
                done = true;
            }) { IsBackground = true }.Start();
        }

        public bool isDone { get { return done; } }
        public string text { get; private set; }
    }
}
