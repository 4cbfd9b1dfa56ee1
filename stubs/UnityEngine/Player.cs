// Stand-in for UnityEngine's player services: Time, Screen, Input, Application, SystemInfo, Debug,
// QualitySettings, LayerMask and SceneManagement. Time is simulated; the device is a plain phone whose
// values the host and tests may set.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;

		internal static void Advance(float frame)
		{
			unscaledDeltaTime = frame;
			realtimeSinceStartup += frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>The screen's size in pixels, from the setting SCREEN_SIZE (e.g. 1080x1920), else 1920x1080; a test may set it.</summary>
		public static int width = Size(0, 1920);
		public static int height = Size(1, 1080);

		static int Size(int part, int fallback)
		{
			string[] size = (Environment.GetEnvironmentVariable("SCREEN_SIZE") ?? string.Empty).Split('x');
			return size.Length == 2 && int.TryParse(size[part], out int v) ? v : fallback;
		}
		static ScreenOrientation mOrientation = ScreenOrientation.AutoRotation;

		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;

		/// <summary>A fixed landscape or portrait orientation turns the screen to match it.</summary>
		public static ScreenOrientation orientation
		{
			get { return mOrientation; }
			set
			{
				mOrientation = value;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if ((landscape && width < height) || (portrait && width > height))
				{
					int w = width;
					width = height;
					height = w;
				}
			}
		}
	}

	public enum KeyCode
	{
		None, Space, Escape, Return, Backspace, Tab,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, LeftArrow, RightArrow
	}

	public sealed class Gyroscope
	{
		public bool enabled;
		/// <summary>The device's attitude; a still phone keeps it.</summary>
		public Quaternion attitude = Quaternion.identity;
	}

	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static Gyroscope gyro { get; } = new Gyroscope();

		public static bool GetMouseButton(int button) { return button == 0 && held; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>The host's touch, seen by scripts as the mouse: down, moves, up.</summary>
		public static void Press(Vector2 position)
		{
			mousePosition = position;
			held = down = true;
		}

		public static void Move(Vector2 position) { mousePosition = position; }

		public static void Release(Vector2 position)
		{
			mousePosition = position;
			held = false;
			up = true;
		}

		/// <summary>A key held for the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			down = up = false;
			keysDown.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

		/// <summary>A player on a phone, never an editor.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>From the setting NETWORK_REACHABILITY (NotReachable turns the network off); a test may set it.</summary>
		public static NetworkReachability internetReachability =
			Environment.GetEnvironmentVariable("NETWORK_REACHABILITY") == "NotReachable" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>From the setting PERSISTENT_DATA_PATH, else a folder in the user's data folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ar-book-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The StreamingAssets folder that ships beside the program.</summary>
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void OpenURL(string url) { Player.Output.WriteLine("[open] " + url); }

		public static void LoadLevel(int index) { Player.RequestLoad(Player.SceneName(index) ?? index.ToString()); }

		public static void LoadLevel(string name) { Player.RequestLoad(name); }

		/// <summary>Loads over a few frames; progress stops at 0.9 until the scene is switched.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name };
			loads.Add(op);
			return op;
		}

		internal static void UpdateLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress < 0.9f || Player.LoadPending) continue;
				loads.Remove(op);
				op.isDone = true;
				op.progress = 1f;
				Player.RequestLoad(op.scene);
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { Debug.Log("Quality level " + index); }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	/// <summary>A plain phone; a test may set its values.</summary>
	public static class SystemInfo
	{
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string deviceModel = "Stand-in Phone";
		public static string deviceName = "Stand-in Phone";
		public static DeviceType deviceType = DeviceType.Handheld;
		public static string deviceUniqueIdentifier = "0000-stand-in";
		public static string operatingSystem = "Android OS (stand-in)";
		public static bool supportsGyroscope = true;
		public static string graphicsDeviceName = "Stand-in GPU";
		public static string graphicsDeviceVendor = "Stand-in";
		public static int graphicsDeviceVendorID = 0;
		public static int graphicsMemorySize = 512;
		public static int maxTextureSize = 4096;
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Output.WriteLine(message); }

		public static void LogWarning(object message) { Player.Output.WriteLine("warning: " + message); }

		public static void LogError(object message) { Player.Output.WriteLine("error: " + message); }
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Player.ActiveScene, buildIndex = Player.ActiveSceneIndex }; }

		public static void LoadScene(string sceneName) { Player.RequestLoad(sceneName); }
	}
}
