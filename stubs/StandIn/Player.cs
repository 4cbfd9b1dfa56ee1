// The engine stand-in's player loop: what the Unity player does between the scripts. It keeps the
// scene's objects, calls their messages in Unity's order, advances simulated time a fixed frame at a
// time (nothing waits on the wall clock), destroys objects and loads scenes through the builders
// that the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Player
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Where the engine prints: Debug lines, scene loads, sounds, opened addresses.</summary>
		public static TextWriter Output = Console.Out;

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> buildList = new List<string>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Component> pendingAwake = new List<Component>();
		static List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Action> later = new List<Action>();
		static int suspended;
		static string pendingScene;
		static float fixedAccumulator;

		internal static bool buildingAssets;

		public static string ActiveScene { get; private set; } = string.Empty;
		public static int ActiveSceneIndex { get; private set; } = -1;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at;
			public float repeat;
		}

		//---------------------------------------------------------------------------------------------
		// Scenes

		/// <summary>Registers a scene by name; the order of registration is the build list, index 0 first.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			if (!builders.ContainsKey(name)) buildList.Add(name);
			builders[name] = builder;
		}

		/// <summary>Builds prefab templates: objects made inside never run and are not in the scene.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = buildingAssets;
			buildingAssets = true;
			try { return build(); }
			finally { buildingAssets = was; }
		}

		public static string SceneName(int index) { return index >= 0 && index < buildList.Count ? buildList[index] : null; }

		internal static void RequestLoad(string scene)
		{
			if (!builders.ContainsKey(scene))
			{
				Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = scene;
		}

		internal static bool LoadPending { get { return pendingScene != null; } }

		/// <summary>Loads a scene at once: what is not kept across loads is destroyed, then the builder runs.</summary>
		public static void LoadScene(string scene)
		{
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.destroyed) DestroyNow(go);
			destroyQueue.RemoveAll(d => d.target.destroyed);
			ActiveScene = scene;
			ActiveSceneIndex = buildList.IndexOf(scene);
			Output.WriteLine("[scene] " + scene);
			Suspend(builders[scene]);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.isActiveAndEnabled) Messages.Call(mb, "OnLevelWasLoaded", ActiveSceneIndex, true);
		}

		/// <summary>Runs the build with the messages held back, then wakes what it made in creation order.</summary>
		public static void Suspend(Action build)
		{
			suspended++;
			try { build(); }
			finally
			{
				suspended--;
				if (suspended == 0) WakePending();
			}
		}

		static void WakePending()
		{
			List<Component> pending = pendingAwake;
			pendingAwake = new List<Component>();
			foreach (Component c in pending)
				if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
		}

		//---------------------------------------------------------------------------------------------
		// Objects

		internal static void Register(GameObject go)
		{
			if (!go.isAsset) objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (suspended > 0) pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Activate(c);
		}

		/// <summary>Awake once, then OnEnable when the component is enabled.</summary>
		static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Messages.Call(c, "Awake", null, false);
			}
			if (c is Behaviour b && b.enabled && !b.enableCalled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				if (c is MonoBehaviour) Messages.Call(c, "OnEnable", null, false);
				else if (!destroyQueue.Exists(d => d.at < 0f && d.target == (object)c.gameObject)) c.EngineEnable();
			}
		}

		static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.enableCalled)
			{
				b.enableCalled = false;
				if (c is MonoBehaviour) Messages.Call(c, "OnDisable", null, false);
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool isActive = go.activeInHierarchy;
			if (isActive == wasActive || go.isAsset) return;
			foreach (GameObject g in Subtree(go).ToArray())
			{
				if (g.destroyed) continue;
				if (isActive && !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed) continue;
					if (isActive)
					{
						if (suspended > 0) { if (!pendingAwake.Contains(c)) pendingAwake.Add(c); }
						else Activate(c);
					}
					else
					{
						Deactivate(c);
					}
				}
				if (!isActive) Coroutines.StopAll(mb => mb.gameObject == g);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy || !b.awoken) return;
			if (b.enabled) Activate(b);
			else Deactivate(b);
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			destroyQueue.Add((target, delay <= 0f ? -1f : Time.time + delay));
		}

		static void DestroyNow(Object target)
		{
			if (target.destroyed) return;
			if (target is GameObject go)
			{
				foreach (GameObject g in Subtree(go).Reverse().ToArray())
				{
					bool active = g.activeInHierarchy;
					foreach (Component c in g.components.ToArray())
					{
						if (active) Deactivate(c);
						if (c.awoken && c is MonoBehaviour) Messages.Call(c, "OnDestroy", null, false);
						c.destroyed = true;
					}
					Coroutines.StopAll(mb => mb.gameObject == g);
					invokes.RemoveAll(i => i.target.gameObject == g);
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (target is Component c)
			{
				// A Transform is left alone here without any message, whereas Unity logs an error
				// when asked to destroy one.
				if (c is Transform) return;
				if (c.gameObject.activeInHierarchy) Deactivate(c);
				if (c.awoken && c is MonoBehaviour) Messages.Call(c, "OnDestroy", null, false);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb)
				{
					Coroutines.StopAll(owner => owner == mb);
					invokes.RemoveAll(i => i.target == mb);
				}
			}
			else
			{
				target.destroyed = true;
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		internal static Object[] FindComponents(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in objects)
				{
					if (root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>Every object of the scene, inactive ones too, for the host's listing.</summary>
		public static IEnumerable<GameObject> AllObjects() { return objects.Where(go => !go.destroyed).ToArray(); }

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });
		}

		/// <summary>For services that answer on the next frame, as a store or a device would.</summary>
		internal static void Later(Action action) { later.Add(action); }

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		//---------------------------------------------------------------------------------------------
		// The frame

		/// <summary>Runs one frame: fixed steps, Start, Update, coroutines, LateUpdate, end of frame.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.isActiveAndEnabled && mb.started) Messages.Call(mb, "FixedUpdate", null, false);
				foreach (GameObject go in objects.ToArray())
					if (go.activeInHierarchy)
						foreach (Component c in go.components.ToArray()) c.EngineFixedUpdate();
				Coroutines.Resume(Phase.FixedUpdate);
			}

			List<Action> due = later;
			later = new List<Action>();
			foreach (Action action in due) action();

			List<MonoBehaviour> behaviours = Behaviours().ToList();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Messages.Call(mb, "Start", null, false);
			}
			foreach (MonoBehaviour mb in behaviours)
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "Update", null, false);

			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) c.EngineUpdate();

			Coroutines.Resume(Phase.Update);
			RunInvokes();

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate", null, false);

			Coroutines.Resume(Phase.EndOfFrame);

			// Queued destruction happens here after the end-of-frame coroutines. Unity destroys
			// before rendering, so its WaitForEndOfFrame coroutines no longer see objects
			// destroyed this frame.
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.at > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.target);
			}

			Input.EndFrame();
			Application.UpdateLoads();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time || i.target.destroyed) continue;
				if (i.repeat < 0f) invokes.Remove(i);
				else i.at += Math.Max(i.repeat, FrameTime);
				Messages.Call(i.target, i.method, null, false);
			}
		}

		/// <summary>Runs frames for that many seconds of unscaled simulated time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Destroys everything and forgets the scenes' objects, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
			objects = new List<GameObject>();
			pendingAwake = new List<Component>();
			destroyQueue = new List<(Object, float)>();
			invokes = new List<Invocation>();
			later = new List<Action>();
			pendingScene = null;
			ActiveScene = string.Empty;
			ActiveSceneIndex = -1;
			Coroutines.Reset();
		}
	}
}
