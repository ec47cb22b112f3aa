// Part of the Unity stand-in (Unity itself is not rebuilt): Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Two sources: assets the host registers under a path (prefabs: kept out of the scene), and
	/// the files under Resources/ beside the program (.png as Texture2D or Sprite, .wav as
	/// AudioClip).
	/// </summary>
	public static class Resources
	{
		static SortedDictionary<string, Object> registered = new SortedDictionary<string, Object>(StringComparer.Ordinal);
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>
		/// Host side: a GameObject registered here, with its children, leaves the scene and gets
		/// no Awake or Update.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			registered[path] = asset;
			if (asset is GameObject go)
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.asset = true;
					Host.pending.RemoveAll(b => b.gameObject == t.gameObject);
				}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
			foreach (string extension in new[] { ".png", ".wav" })
			{
				asset = FromFile(path, extension, type);
				if (asset != null) return asset;
			}
			return null;
		}

		/// <summary>
		/// Everything under the folder, sorted by path.
		/// </summary>
		public static T[] LoadAll<T>(string folder) where T : Object
		{
			List<KeyValuePair<string, Object>> found = registered.Where(p => p.Key.StartsWith(folder + "/") && p.Value is T).ToList();
			string directory = Path.Combine(Folder, folder);
			if (Directory.Exists(directory))
				foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
				{
					string path = Path.GetRelativePath(Folder, file).Replace('\\', '/');
					path = path.Substring(0, path.Length - Path.GetExtension(path).Length);
					Object asset = FromFile(path, Path.GetExtension(file), typeof(T));
					if (asset != null) found.Add(new KeyValuePair<string, Object>(path, asset));
				}
			return found.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (T)p.Value).ToArray();
		}

		/// <summary>
		/// Inactive objects and assets too.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.objects)
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			found.AddRange(loaded.Values.Where(type.IsInstanceOfType));
			return found.ToArray();
		}

		static Object FromFile(string path, string extension, Type type)
		{
			bool image = extension == ".png", sound = extension == ".wav";
			if (image ? !(type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)) : !(sound && type.IsAssignableFrom(typeof(AudioClip))))
				return null;
			string key = path + extension + ":" + (type == typeof(Sprite) ? "sprite" : "");
			Object asset;
			if (loaded.TryGetValue(key, out asset)) return asset;
			string file = Path.Combine(Folder, path + extension);
			if (!File.Exists(file)) return null;
			byte[] data = File.ReadAllBytes(file);
			string name = Path.GetFileName(path);
			if (sound)
				asset = new AudioClip(name, WavLength(data));
			else
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(data);
				texture.name = name;
				// Any PNG can come back as a Sprite that spans the whole image. Unity gives a
				// Sprite only for a texture imported as one, and null otherwise.
				asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
			}
			return loaded[key] = asset;
		}

		// Seconds of sound: the data chunk's size over the format's bytes per second.
		static float WavLength(byte[] data)
		{
			int byteRate = 1, size = 0;
			for (int at = 12; at + 8 <= data.Length; at += 8 + BitConverter.ToInt32(data, at + 4))
			{
				string id = System.Text.Encoding.ASCII.GetString(data, at, 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(data, at + 16);
				else if (id == "data") size = BitConverter.ToInt32(data, at + 4);
			}
			return (float)size / byteRate;
		}

		internal static void Clear()
		{
			registered.Clear();
			loaded.Clear();
		}
	}

	/// <summary>
	/// Kept in PlayerPrefs.json under Application.persistentDataPath, written at every change.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith("i:") ? int.Parse(value.Substring(2)) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith("s:") ? value.Substring(2) : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values)); }

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Each change rewrites the whole file at once, whereas Unity keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		internal static void Reload() { values = null; }
	}
}
