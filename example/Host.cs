// The host: plays the part of the Unity player and its scenes. It loads a scene, then runs the
// commands it is given between frames and prints what happens.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using Vuforia;

/// <summary>
/// Drives a loaded scene from text commands. Every command that acts on the scene ends with one or
/// more Player.Frame calls, so the next command sees its effects. The static booted flag is shared
/// by every Host in the process.
/// </summary>
public class Host
{
	static bool booted;

	/// <summary>Registers the build list (index 0 first) and the prefab templates, once a process.</summary>
	public static void Boot()
	{
		// The flag is set before Register runs, so if Register throws, later Boot calls do not try
		// again.
		if (booted) return;
		booted = true;
		Scenes.Register();
	}

	/// <summary>Loads the scene (by name, or build index 0) and runs its first frame.</summary>
	public void Start(string scene)
	{
		Boot();
		// A null scene, which Program passes when no argument is given, falls back to the name of
		// build index 0.
		Player.LoadScene(scene ?? Player.SceneName(0));
		// The first frame runs here, so the scene's start-up code has already run before the first
		// command.
		Player.Frame();
	}

	/// <summary>Runs one command line; blank lines and # comments are skipped.</summary>
	public void Execute(string line)
	{
		string[] words = Words(line);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		// Any failure inside a command is logged, and the caller's loop goes on. This includes a
		// missing argument (an index past the end of w), a bad path or a bad number.
		try
		{
			Run(words);
		}
		catch (Exception e)
		{
			Messages.LogException(e);
		}
	}

	/// <summary>Words split at spaces; a path with spaces goes in double quotes.</summary>
	static string[] Words(string line)
	{
		System.Collections.Generic.List<string> words = new System.Collections.Generic.List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false, any = false;
		// A quote toggles quoting and is dropped, so tap "UI/My Button" gives ["tap", "UI/My
		// Button"]. Setting any on a quote lets "" produce an empty word. Tabs split words like
		// spaces.
		foreach (char ch in line.Trim())
		{
			if (ch == '"') { quoted = !quoted; any = true; }
			else if ((ch == ' ' || ch == '\t') && !quoted)
			{
				if (any) words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else { word.Append(ch); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words.ToArray();
	}

	void Run(string[] w)
	{
		switch (w[0])
		{
			case "wait": Player.Run(Number(w[1])); break;
			case "click": Click(Active(w[1])); break;
			// Two words after tap give a screen point when the first has no slash and parses as a
			// number, so tap 540 960 taps (540, 960). Anything else is read as an object path.
			case "tap": Tap(w.Length == 3 && !w[1].Contains("/") && float.TryParse(w[1], out _) ? new Vector2(Number(w[1]), Number(w[2])) : ScreenPoint(Active(w[1]))); break;
			case "drag": Drag(ScreenPoint(Active(w[1])), new Vector2(Number(w[2]), Number(w[3]))); break;
			case "pinch": Pinch(Number(w[1])); break;
			case "twofingertap":
				FingerGestures.TwoFingerTap(new Vector2(Screen.width / 2f, Screen.height / 2f));
				Player.Frame();
				break;
			case "found": Track(w[1], TrackableBehaviour.Status.TRACKED); break;
			case "lost": Track(w[1], TrackableBehaviour.Status.NOT_FOUND); break;
			// The words after the message are rejoined with single spaces, so send Obj Scroll 1 2
			// passes "1 2".
			case "send": Send(Active(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
			case "trigger": Trigger(Active(w[1]), Find(w[2])); break;
			case "key":
				// The key name is matched without regard to case. An unknown name throws, and
				// Execute logs it.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Player.Frame();
				break;
			case "show": Show(w[1]); break;
			case "list":
				foreach (GameObject go in Player.AllObjects().Where(g => g.activeInHierarchy)) Player.Output.WriteLine(PathOf(go));
				break;
			default: Player.Output.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on every system locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	//---------------------------------------------------------------------------------------------
	// Finding objects by their hierarchy path

	public static GameObject Find(string path)
	{
		// The path splits at the first slash only: "UI/Pause/Back" gives root "UI" and
		// "Pause/Back" for Transform.Find. If several roots share a name, each is tried in turn.
		string[] parts = path.Split(new[] { '/' }, 2);
		foreach (GameObject root in Player.AllObjects())
		{
			if (root.transform.parent != null || root.name != parts[0]) continue;
			if (parts.Length == 1) return root;
			Transform t = root.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		// Find never returns null, so its callers use the result without checking it.
		throw new ArgumentException("no object at " + path);
	}

	static GameObject Active(string path)
	{
		GameObject go = Find(path);
		// An object that exists but is hidden is refused, since the player could not touch it.
		if (!go.activeInHierarchy) throw new ArgumentException(path + " is not active");
		return go;
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		// The path is built from the leaf upward, giving the form that Find takes.
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	//---------------------------------------------------------------------------------------------
	// Input

	/// <summary>An NGUI click: the object gets OnClick, and its button or toggle runs its delegates.</summary>
	static void Click(GameObject go)
	{
		// DontRequireReceiver keeps an object without an OnClick handler from raising an error.
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Player.Frame();
	}

	/// <summary>Where a camera that draws the object's layer sees its collider's centre (the UI camera for UI).</summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		Vector3 world = go.transform.position;
		// Only box and sphere colliders move the point to their centre. Other objects use their
		// transform position.
		if (go.GetComponent<Collider>() is BoxCollider box) world = go.transform.TransformPoint(box.center);
		else if (go.GetComponent<Collider>() is SphereCollider sphere) world = go.transform.TransformPoint(sphere.center);
		Camera cam = go.GetComponentInParent<UIRoot>() != null ? UICamera.mainCamera : null;
		if (cam == null)
		{
			cam = Camera.main;
			// If Camera.main is missing, does not draw the object's layer (layer 5 is mask bit
			// 32), or has the point behind it (z <= 0), the enabled camera with the highest depth
			// that passes these checks is used. If no camera passes, Camera.main is kept.
			if (cam == null || (cam.cullingMask & (1 << go.layer)) == 0 || cam.WorldToScreenPoint(world).z <= 0f)
				cam = UnityEngine.Object.FindObjectsOfType<Camera>()
					.Where(c => c.enabled && (c.cullingMask & (1 << go.layer)) != 0 && c.WorldToScreenPoint(world).z > 0f)
					.OrderByDescending(c => c.depth).FirstOrDefault() ?? cam;
		}
		Vector3 screen = cam.WorldToScreenPoint(world);
		// The depth is dropped, leaving a pixel position.
		return new Vector2(screen.x, screen.y);
	}

	/// <summary>A touch: mouse and finger down for a frame, then up with the tap.</summary>
	static void Tap(Vector2 pos)
	{
		// Down and up fall in separate frames, so scripts that poll input see a press, then a
		// release. FingerUp is given one frame's time as the touch length.
		Input.Press(pos);
		FingerGestures.FingerDown(pos);
		Player.Frame();
		Input.Release(pos);
		FingerGestures.FingerUp(pos, Player.FrameTime);
		FingerGestures.Tap(pos);
		Player.Frame();
	}

	const int GestureFrames = 10;

	static void Drag(Vector2 start, Vector2 by)
	{
		Input.Press(start);
		FingerGestures.FingerDown(start);
		Player.Frame();
		// The step is by / 10. For example, by = (100, 0) moves 10 pixels a frame and ends exactly
		// at start + by.
		Vector2 pos = start, step = by / GestureFrames;
		for (int i = 1; i <= GestureFrames; i++)
		{
			pos = start + step * i;
			Input.Move(pos);
			// DragBegin is reported on the first move and carries the start point.
			if (i == 1) FingerGestures.DragBegin(pos, start);
			FingerGestures.DragMove(pos, step);
			Player.Frame();
		}
		Input.Release(pos);
		FingerGestures.DragEnd(pos);
		// The finger was down for the press frame plus 10 move frames, which is 11 frame times.
		FingerGestures.FingerUp(pos, (GestureFrames + 1) * Player.FrameTime);
		Player.Frame();
	}

	/// <summary>Two fingers about the screen's centre spread apart (or close) by delta pixels in all.</summary>
	static void Pinch(float delta)
	{
		// The two fingers start 200 pixels apart, 100 on either side of the centre along x.
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(100f, 0f);
		FingerGestures.PinchBegin(centre - half, centre + half);
		Player.Frame();
		for (int i = 1; i <= GestureFrames; i++)
		{
			// Each finger moves out by delta / 2 over the 10 frames. With delta = 100, each moves
			// 5 pixels a frame, ending 300 apart, and PinchMove is told 10 a frame.
			Vector2 spread = half + new Vector2(delta / 2f * i / GestureFrames, 0f);
			FingerGestures.PinchMove(centre - spread, centre + spread, delta / GestureFrames);
			Player.Frame();
		}
		FingerGestures.PinchEnd(centre - half, centre + half);
		Player.Frame();
	}

	static void Track(string path, TrackableBehaviour.Status status)
	{
		// Find throws for a missing object. This check covers an object that has no
		// TrackableBehaviour.
		TrackableBehaviour target = Find(path).GetComponent<TrackableBehaviour>();
		if (target == null) throw new ArgumentException(path + " is not an image target");
		target.SetStatus(status);
		Player.Frame();
	}

	/// <summary>The messages that the kits, the scroll view's drag and the animation events send; send carries these alone.</summary>
	static readonly string[] Sent =
	{
		"TriggerNode", "SetStage", "Scroll", "PlayAudioClip", "PlaySound", "ChangeScrollAmount", "Play", "SpawnParticle", "PlayAnimation", "PlayParticle",
		"ChangeCoinLabel", "EarnedPrize", "EarnedCoin", "ChangePrizeLabel", "CoinDropped", "HoleInOne", "NotHoleInOne", "SetScore", "SetCoins", "GameOver",
	};

	/// <summary>A message from an outside kit or physics; the argument is read as the receiver's parameter type ("x y" for a Vector2, a clip's name for a sound).</summary>
	static void Send(GameObject go, string message, string arg)
	{
		// A refused message is only printed, and no frame runs.
		if (!Sent.Contains(message))
		{
			Player.Output.WriteLine("send refused: " + message + " is not a message that a kit, physics or an animation event sends");
			return;
		}
		object value = null;
		if (arg != null)
		{
			// The type comes from the first component for which Messages.ParameterType finds one,
			// with string as the fallback.
			Type type = go.GetComponents<MonoBehaviour>().Select(mb => Messages.ParameterType(mb.GetType(), message)).FirstOrDefault(t => t != null) ?? typeof(string);
			string[] xy = arg.Split(' ');
			// A Vector2 needs two numbers. A clip comes from Build's cache by name. Other types go
			// through Convert.ChangeType, so "5" becomes 5 for an int.
			if (type == typeof(Vector2)) value = new Vector2(Number(xy[0]), Number(xy[1]));
			else if (type == typeof(AudioClip)) value = Build.Clip(arg);
			else value = type == typeof(string) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
		}
		go.SendMessage(message, value);
		Player.Frame();
	}

	static void Trigger(GameObject go, GameObject other)
	{
		Collider collider = other.GetComponent<Collider>();
		// The other object's collider goes to every script on go. It is null if the other object
		// has none.
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Messages.Call(mb, "OnTriggerEnter", collider, true);
		Player.Frame();
	}

	//---------------------------------------------------------------------------------------------
	// Showing state

	static void Show(string path)
	{
		GameObject go = Find(path);
		StringBuilder s = new StringBuilder(path + ":");
		// The three states are: active, on itself but under a parent that is off, and off itself.
		s.Append(go.activeInHierarchy ? " active" : go.activeSelf ? " inactive (parent off)" : " inactive");
		foreach (Component c in go.GetComponents<Component>())
		{
			switch (c)
			{
				case UILabel l: s.Append(" text=\"" + l.text + "\""); break;
				case UIProgressBar p: s.Append(" value=" + F(p.value)); break;
				case UIToggle t: s.Append(" toggle=" + (t.value ? "on" : "off")); break;
				case UIPanel p: s.Append(" alpha=" + F(p.alpha)); break;
				case UIInput i: s.Append(" input=\"" + i.value + "\""); break;
				case Renderer r:
					s.Append(r.enabled ? " visible" : " hidden");
					Material mat = r.sharedMaterial;
					if (mat == null) break;
					if (mat.mainTexture != null) s.Append(" texture=" + mat.mainTexture.name);
					if (mat.mainTextureOffset != Vector2.zero) s.Append(" offset=" + mat.mainTextureOffset);
					// 2000 is Unity's default Geometry queue, so only a changed queue is printed.
					if (mat.renderQueue != 2000) s.Append(" queue=" + mat.renderQueue);
					break;
				case UISprite sprite: if (sprite.fillAmount != 1f) s.Append(" fill=" + F(sprite.fillAmount)); break;
				case ParticleSystem p: s.Append(p.isPlaying ? " particles=playing" : p.isPaused ? " particles=paused" : " particles=stopped"); break;
				case Collider col: s.Append(col.enabled ? " collider" : " collider-off"); break;
				case Animation a: s.Append(" anim=" + (a.isPlaying ? PlayingClip(a) : "none")); break;
				case AudioSource a: if (a.isPlaying) s.Append(" sound=" + a.clip.name + " volume=" + F(a.volume)); break;
				case UITexture t: s.Append(" texture=" + (t.mainTexture == null ? "none" : t.mainTexture.name)); break;
				case Camera cam: s.Append(" fov=" + F(cam.fieldOfView)); break;
				case TextMesh m: s.Append(" text=\"" + m.text + "\""); break;
			}
			// Labels, sprites and textures are widgets too. Their enabled state, alpha and colour
			// are printed here, except for a plain white label.
			if (c is UIWidget w && !(c is UILabel && w.color == Color.white))
			{
				if (!w.enabled) s.Append(" widget-off");
				if (w.color.a != 1f) s.Append(" alpha=" + F(w.color.a));
				if (w.color != Color.white) s.Append(" color=" + w.color);
			}
			// Other disabled behaviours print as their type name followed by -off. Widgets are
			// left out here because the block above covers them.
			if (c is Behaviour b && !(c is UIWidget) && !b.enabled) s.Append(" " + c.GetType().Name + "-off");
		}
		Transform tr = go.transform;
		s.Append(" pos=" + tr.localPosition + " rot=" + tr.localEulerAngles + " scale=" + tr.localScale);
		Player.Output.WriteLine(s.ToString());
	}

	static string PlayingClip(Animation a)
	{
		// This returns the first state that reports playing, or "none" if none matches.
		foreach (AnimationState state in a) if (a.IsPlaying(state.name)) return state.name;
		return "none";
	}

	/// <summary>
	/// Up to three decimals with trailing zeros dropped: 0.5 gives "0.5", 1/3 gives "0.333", 1
	/// gives "1".
	/// </summary>
	static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
}
