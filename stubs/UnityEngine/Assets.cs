// Plain stand-ins for the Unity engine's Resources, Application, PlayerPrefs and WWW, and the asset
// types they hand out. Settings: PERSISTENT_DATA_PATH is the folder of persistentDataPath, where
// PlayerPrefs are kept; WWW_ROOT is the folder that WWW reads a URL's host and path from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// The file under Resources/ beside the build output whose name without extension is path,
        /// or null.
        /// </summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Application
    {
        public static string productName = "BombGrid";
        public static string version = "1.0";
        public static string identifier = "com.example.bombgrid";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in persistentDataPath, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != loadedFrom)
                {
                    prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                    loadedFrom = file;
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key)
        {
            return Prefs.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
        }
    }

    /// <summary>
    /// The network: reads the file WWW_ROOT/host/path of the URL at once. A missing file, an unset
    /// root or a malformed URL is a failed download: empty text, an error and, as in the engine, a
    /// small placeholder texture.
    /// </summary>
    public class WWW
    {
        public string text = "";
        public string error;
        public Texture2D texture;

        public WWW(string url)
        {
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            string file = string.IsNullOrEmpty(root) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? null : Path.Combine(root, uri.Host, uri.AbsolutePath.TrimStart('/'));
            if (file == null || !File.Exists(file))
            {
                error = "Cannot connect to destination host";
                texture = new Texture2D(8, 8);
                Debug.Log("WWW " + url + ": failed");
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            text = Encoding.UTF8.GetString(bytes);
            texture = new Texture2D(0, 0);
            texture.LoadImage(bytes);
            Debug.Log("WWW " + url + ": " + bytes.Length + " bytes");
        }
    }

    /// <summary>
    /// Keeps the image's bytes; nothing is decoded, as no renderer is rebuilt.
    /// </summary>
    public class Texture2D : Object
    {
        public int width;
        public int height;
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return true;
        }

        public byte[] EncodeToJPG()
        {
            return data;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }
}
