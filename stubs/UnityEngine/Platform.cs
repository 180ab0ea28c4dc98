// Stand-in for the game engine's platform services: Time, Debug, Application, Screen,
// PlayerPrefs (kept in a file under persistentDataPath) and Resources (host-added assets, else
// blank placeholders). Host-side members are marked "Host".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsPlayer }

	public enum SystemLanguage { English, Chinese, ChineseSimplified }

	public static class Time
	{
		public static float timeScale = 1;

		/// <summary>
		/// Every frame lasts a fixed 0.02 s times timeScale here, so a timeScale of 0 gives 0 and
		/// 0.5 gives 0.01, while Unity measures the real time of the frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }

		public static float unscaledDeltaTime { get { return 0.02f; } }

		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		/// <summary>Host: settable.</summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Application
	{
		/// <summary>Host: settable, as are systemLanguage, identifier and persistentDataPath.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string identifier = "com.example.game";
		static string dataPath = Path.Combine(Path.GetTempPath(), "GameData");
		public static int targetFrameRate = -1;

		/// <summary>The app's data folder, there as on the device once asked for.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		/// <summary>Host: every url the game opened.</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("OpenURL " + url);
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Current()
		{
			if (store == null || loadedFrom != FilePath)
			{
				loadedFrom = FilePath;
				store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
			}
			return store;
		}

		static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Current().ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Current().ints[key] = value;
			Current().strings.Remove(key);
			// Writes the whole file on every set, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Save();
		}

		public static string GetString(string key, string defaultValue)
		{
			return Current().strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Current().strings[key] = value;
			Current().ints.Remove(key);
			Save();
		}

		/// <summary>Host: forgets every key, in memory and in the file.</summary>
		public static void DeleteAll()
		{
			store = new Store();
			loadedFrom = FilePath;
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

		/// <summary>Host: adds an asset under a path; a GameObject becomes a prefab, out of the scene.</summary>
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject go) Engine.MakeAsset(go);
			assets[path] = asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			if (assets.TryGetValue(path, out Object asset))
			{
				if (asset is T found) return found;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
				return null;
			}
			if (typeof(Component).IsAssignableFrom(typeof(T))) return null;
			// A path with no asset added gives a blank object of the asked type, reused on later
			// calls, where Unity returns null.
			return (T)Placeholder(path, typeof(T));
		}

		public static Object Load(string path)
		{
			// An unknown path gives a blank AudioClip here, not null as in Unity.
			return assets.TryGetValue(path, out Object asset) ? asset : Placeholder(path, typeof(AudioClip));
		}

		static Object Placeholder(string path, Type type)
		{
			if (!placeholders.TryGetValue((path, type), out Object placeholder))
			{
				if (type == typeof(GameObject))
				{
					GameObject go = new GameObject(path, false);
					go.isAsset = true;
					placeholder = go;
				}
				else
				{
					placeholder = (Object)Activator.CreateInstance(type, true);
					placeholder.name = path;
				}
				placeholders[(path, type)] = placeholder;
			}
			return placeholder;
		}
	}
}
