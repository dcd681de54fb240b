// Stand-in for the Unity engine's static services: Time, Debug, Application, Screen, SystemInfo, Handheld, PlayerPrefs, Resources, Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		/// <summary>
		/// Always Android here; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.Parent.Equals(CultureInfo.InvariantCulture) && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
				return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Host.Quit = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo { public static string deviceUniqueIdentifier { get { return Host.DeviceId; } } }

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) { }
		public static void Vibrate() { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }
		internal static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(Host.PrefsFile)) return;
			var o = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Host.PrefsFile));
			foreach (var p in o.Properties()) data[p.Name] = ((Newtonsoft.Json.Linq.JValue)p.Value).Value;
		}
		public static void Save() { File.WriteAllText(Host.PrefsFile, Newtonsoft.Json.JsonConvert.SerializeObject(Data, Newtonsoft.Json.Formatting.Indented)); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		/// <summary>
		/// Each SetString writes the whole file at once; Unity keeps changes in memory until Save
		/// or a normal quit.
		/// </summary>
		public static void SetString(string key, string value) { Data[key] = value; Save(); }
	}

	public static class Resources
	{
		static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
		public static Object Load(string path)
		{
			GameObject g = Host.FindPrefab(path);
			if (g != null) return g;
			// Only prefabs made by Host.Prefab and paths under Sound/ load here, the latter as a
			// cached blank clip; other paths give null, while Unity loads any asset in a Resources
			// folder.
			if (!path.StartsWith("Sound/")) return null;
			if (!clips.TryGetValue(path, out AudioClip c)) clips[path] = c = new AudioClip { name = path.Substring(6) };
			return c;
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static Vector3 mousePosition { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
