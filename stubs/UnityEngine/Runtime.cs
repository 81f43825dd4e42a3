// Stand-in for UnityEngine's runtime services: Time, Input and KeyCode, PlayerPrefs (kept in memory),
// QualitySettings, AudioListener, Debug, coroutine types and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
    }

    public enum KeyCode { Alpha1, Alpha2, F, H, Y, Mouse1 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetString(string key, string value) { values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message)
        {
            // Unlike Unity, each error is also kept in Engine.errors, which Play.NoErrors requires
            // to stay empty.
            Engine.errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("ERROR: " + message);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
