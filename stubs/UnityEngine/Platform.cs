// Stand-in for the Unity engine, written for this project: logging, the application (data folder, quit,
// URLs), JsonUtility on Newtonsoft.Json, and audio and sprites that print or hold values instead of
// playing or drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Writes to standard output with a tag in brackets; Unity sends these messages to its own
    /// console and log file instead.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[Log] " + message);

        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);

        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by GAME_DATA_PATH, else "Game" in the user's local data folder; created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only sets Engine.QuitRequested and returns; in Unity a built player closes the
        /// application here.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>
        /// Prints the address instead of opening it in the system browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
    }

    /// <summary>
    /// Public fields and [SerializeField] private ones, base classes' first, under their own names.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;

        public void PlayOneShot(AudioClip clip) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[Sound] {0} (volume {1:0.00})", clip.name, volume));
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
    }
}
