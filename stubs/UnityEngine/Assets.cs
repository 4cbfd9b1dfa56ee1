// Stand-in for UnityEngine's saved data and assets: PlayerPrefs (a file in persistentDataPath),
// Resources (templates that the host registers, or files of the shipped Resources folder), TextAsset
// and WWW (local files read from disk, http(s) a real request).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		/// <summary>Read from the file on first use, and again when the data folder changes.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, object>();
				if (!File.Exists(loadedFrom)) return values;
				foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom)))
				{
					JsonElement e = pair.Value;
					string kind = e.GetProperty("t").GetString();
					JsonElement v = e.GetProperty("v");
					values[pair.Key] = kind == "i" ? v.GetInt32() : kind == "f" ? v.GetSingle() : (object)v.GetString();
				}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void DeleteKey(string key) { Values.Remove(key); }

		/// <summary>
		/// Sets stay only in memory until this is called. Unity also writes them when the
		/// application quits, which this stub never does.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> file = new Dictionary<string, object>();
			foreach (var pair in Values)
				file[pair.Key] = new { t = pair.Value is int ? "i" : pair.Value is float ? "f" : "s", v = pair.Value };
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		/// <summary>
		/// This re-encodes the decoded text, so a file that isn't valid UTF-8 comes back altered.
		/// Unity gives the file's raw bytes.
		/// </summary>
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>The shipped Resources folder beside the program.</summary>
		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>The host registers its prefab templates and other assets by path.</summary>
		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path)
		{
			if (registered.TryGetValue(path, out Object asset)) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				Object loaded = FromFile(file);
				if (loaded != null)
				{
					loaded.name = Path.GetFileNameWithoutExtension(file);
					return registered[path] = loaded;
				}
			}
			return null;
		}

		static Object FromFile(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": return Texture2D.FromPng(File.ReadAllBytes(file));
				case ".wav": return AudioClip.FromWav(File.ReadAllBytes(file));
				case ".txt": case ".csv": case ".json": case ".bytes": case ".xml": return new TextAsset { text = File.ReadAllText(file) };
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			// Only the first file found for the path is checked against the type. Unity instead
			// looks for an asset of the asked type.
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// This unloads nothing and is done at once. Unity frees unreferenced assets in the
		/// background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	/// <summary>Local paths and file:// are read from disk at once; http(s) is a real request in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<(byte[] body, string error)> request;
		byte[] body;
		string mError;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				request = Fetch(url);
				return;
			}
			string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
			if (File.Exists(path)) body = File.ReadAllBytes(path);
			else mError = "Couldn't open file " + path;
		}

		static async Task<(byte[], string)> Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
				{
					byte[] content = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					return (content, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return (new byte[0], e.GetBaseException().Message);
			}
		}

		/// <summary>
		/// Simulated frames pass in no time, so the first poll gives a real request up to 2 s of real time
		/// to answer (a local service answers at once; an unreachable host fails fast).
		/// </summary>
		public bool isDone
		{
			get
			{
				if (request == null) return true;
				if (!waited)
				{
					waited = true;
					request.Wait(TimeSpan.FromSeconds(2));
				}
				return request.IsCompleted;
			}
		}

		bool waited;

		public float progress { get { return isDone ? 1f : 0f; } }

		public string error { get { return request != null && request.IsCompleted ? request.Result.error : mError; } }

		public byte[] bytes { get { return request != null ? (request.IsCompleted ? request.Result.body : new byte[0]) : body ?? new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>
		/// This frees nothing and leaves a request running. Unity's Dispose aborts a download in
		/// progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
