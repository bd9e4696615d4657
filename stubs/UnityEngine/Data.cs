// Stand-in for UnityEngine's data and output helpers: PlayerPrefs (a JSON file), Resources, TextAsset, Debug, Random.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	// Kept in the file named by PLAYERPREFS_FILE (default PlayerPrefs.json in the working folder); written at the end of a frame or on Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static bool dirty;

		internal static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
		static Dictionary<string, object> D
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
						data[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value;
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { if (D.Remove(key)) dirty = true; }
		public static void DeleteAll() { D.Clear(); dirty = true; }
		public static void Save() => Flush();

		static void Set(string key, object value) { D[key] = value; dirty = true; }

		internal static void Flush()
		{
			if (!dirty) return;
			dirty = false;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
		}

		// Forgets the values in memory (they are read again from the file).
		internal static void Reset() { data = null; dirty = false; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		internal TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	// Text and images from the Resources folder beside the program; GameObjects from the prefab registry (Host.RegisterPrefab).
	public static class Resources
	{
		static readonly string[] textTypes = { ".json", ".txt", ".bytes", ".xml", ".csv" }, imageTypes = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)) && Host.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in textTypes)
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			if (type.IsAssignableFrom(typeof(Texture2D)))
				foreach (string ext in imageTypes)
					if (File.Exists(file + ext))
					{
						var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
						tex.LoadImage(File.ReadAllBytes(file + ext));
						return tex;
					}
			return null;
		}

		/// <summary>
		/// This does nothing in this stub and returns nothing, unlike Unity, where it unloads
		/// assets that nothing references and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		// A release player: false unless a test sets it.
		public static bool isDebugBuild { get; internal set; }

		public static void Log(object message) => Console.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
		public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

		static string Text(object message) => message == null ? "Null" : message.ToString();
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int s;

		public static int seed { get => s; set { s = value; rng = new System.Random(value); } }
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}
}
