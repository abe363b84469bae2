/*
 * Stand-in for the Unity engine's services: Application, SystemInfo, Debug, Mathf, Vector3,
 * JsonUtility, Resources, Texture2D and PlayerPrefs, on this machine's files and settings.
 * Settings (environment variables): PERSISTENT_DATA_PATH, ADVERTISING_ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        IPhonePlayer
    }

    public enum SystemLanguage
    {
        Arabic,
        German,
        English,
        Spanish,
        French,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Turkish,
        ChineseTraditional,
        Unknown
    }

    public class HideInInspector : Attribute
    {
    }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static readonly AssemblyName game = typeof(Application).Assembly.GetName();

        public static string productName
        {
            get { return game.Name; }
        }

        public static string version
        {
            get { return game.Version.ToString(2); }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "." + productName);
                }
                return Directory.CreateDirectory(path).FullName;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                // Never returns IPhonePlayer, so iOS-only branches are not taken.
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture)
                {
                    culture = culture.Parent;
                }
                SystemLanguage language;
                // The letters of the neutral culture's English name must match an enum member:
                // en-US walks up to en, whose name "English" matches, while languages missing from
                // the enum give Unknown.
                string name = Regex.Replace(culture.EnglishName, "[^A-Za-z]", "");
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string advertisingId = Environment.GetEnvironmentVariable("ADVERTISING_ID");
            if (string.IsNullOrEmpty(advertisingId))
            {
                return false;
            }
            delegateMethod(advertisingId, true, string.Empty);
            return true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                const string machineId = "/etc/machine-id";
                return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : Environment.MachineName;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Json.NET also reads properties and dictionaries and matches names without regard to
            // case, which Unity's JsonUtility does not do.
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/<path>.<any extension> beside the binaries.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes PNG or JPEG bytes; the size comes from the PNG header or the JPEG frame header.
        public bool LoadImage(byte[] data)
        {
            // Only the size is read and no pixels are decoded, unlike Unity; for example, PNG
            // width bytes 00 00 02 80 give 640.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
            }
            return false;
        }

        // There is no graphics card to upload the pixels to.
        public void Apply()
        {
        }
    }

    // Kept as JSON in PlayerPrefs.json under persistentDataPath; Save writes it.
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> prefs;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            // A stored value that is not a number, such as one saved by SetString, makes int.Parse
            // throw, whereas Unity returns defaultValue.
            return Prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value.ToString();
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Set calls change only memory; unlike Unity, nothing writes the values on quit, so
            // they are lost unless Save is called.
            Prefs[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
        }
    }
}
