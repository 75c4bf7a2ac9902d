// Stand-in for the Unity engine: time, screen, input, player prefs, resources and levels.
// The host sets the screen size and the input of each frame; the engine stand-in advances time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// A fixed FrameStep scaled by timeScale, not the measured frame time as in Unity.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameStep * timeScale; } }
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool fire1Up;
		internal static List<Touch> touches = new List<Touch>();

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Names other than Fire1 give false here, while Unity throws for a button name not set up
		/// in its input manager.
		/// </summary>
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && fire1Up; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		// Where the prefs last between runs; null keeps them in memory only.
		public static void UseFile(string path)
		{
			file = path;
			values = new Dictionary<string, object>();
			if (path == null || !File.Exists(path)) return;
			foreach (KeyValuePair<string, JsonElement> kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
				values[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? (object)kv.Value.GetInt32() : kv.Value.GetString();
		}

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
		/// <summary>
		/// Every change is written to the file at once; Unity writes prefs on PlayerPrefs.Save or
		/// on quit.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? string.Empty; Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
		static void Save()
		{
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			Object found;
			if (prefabs.TryGetValue(path, out found) && (type == null || type.IsInstanceOfType(found))) return found;
			if (type == null || type == typeof(TextAsset))
			{
				string dir = Path.GetDirectoryName(Path.Combine(root, path));
				string stem = Path.GetFileName(path);
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, stem + ".*").OrderBy(f => f).FirstOrDefault() : null;
				if (file != null)
				{
					TextAsset asset = new TextAsset();
					asset.name = stem;
					asset.content = File.ReadAllText(file);
					return asset;
				}
			}
			// Art and sound come back as a blank placeholder named after the resource; untyped art is a texture.
			if (type == null && path.StartsWith("Images/")) type = typeof(Texture2D);
			if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(AudioClip))
			{
				string key = type.Name + ":" + path;
				if (!placeholders.TryGetValue(key, out found))
				{
					found = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
					found.name = Path.GetFileName(path);
					placeholders[key] = found;
				}
				return found;
			}
			return null;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName { get { return Engine.levelName; } }
		public static int loadedLevel { get { return Array.IndexOf(Engine.LevelNames, Engine.levelName); } }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// An index outside LevelNames still schedules a load, of a name no entry has, while Unity
		/// logs an error and keeps the current scene.
		/// </summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index >= 0 && index < Engine.LevelNames.Length ? Engine.LevelNames[index] : "#" + index; }
	}
}
