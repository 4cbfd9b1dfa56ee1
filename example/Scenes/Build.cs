// The scene builders' tools: objects, UI under a root with its own camera, buttons whose delegates
// reach the scripts, blank placeholder art, and prefab templates for Resources.Load.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static class Build
{
	public const int UILayer = 5;

	/// <summary>The UI lives far from the world, so rays through the UI camera meet only the UI.</summary>
	public static readonly Vector3 UIPosition = new Vector3(10000f, 0f, 0f);

	/// <summary>An object under the parent, on the parent's layer, at a local position.</summary>
	public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (init != null) init(c);
		return c;
	}

	public static GameObject Off(this GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>The scene's UI: a UIRoot (pixels, 1080 high) with an orthographic UI camera in front of it.</summary>
	public static GameObject UI(string name = "UI")
	{
		GameObject root = Obj(name);
		root.layer = UILayer;
		root.transform.position = UIPosition;
		root.Add<UIRoot>(r => r.activeHeight = 1080);
		GameObject camera = Obj("Camera", root.transform, 0f, 0f, -500f);
		camera.Add<Camera>(c =>
		{
			c.orthographic = true;
			c.orthographicSize = 540f;
			c.nearClipPlane = 1f;
			c.cullingMask = 1 << UILayer;
			c.depth = 10f;
			c.clearFlags = CameraClearFlags.Depth;
		});
		camera.Add<UICamera>();
		return root;
	}

	/// <summary>A world camera looking down +Z, tagged MainCamera unless told otherwise.</summary>
	public static Camera WorldCamera(string name, Vector3 position, bool main = true)
	{
		GameObject go = Obj(name, null, position.x, position.y, position.z);
		if (main) go.tag = "MainCamera";
		return go.Add<Camera>(c => c.cullingMask = ~(1 << UILayer));
	}

	public static UILabel Label(Transform parent, string name, string text = "", float x = 0f, float y = 0f)
	{
		return Obj(name, parent, x, y).Add<UILabel>(l => l.text = text);
	}

	/// <summary>A label that shows the language table's text for the key.</summary>
	public static UILabel Text(Transform parent, string name, string key, float x = 0f, float y = 0f)
	{
		UILabel label = Label(parent, name, key, x, y);
		label.gameObject.Add<LanguageText>(t => t.key = key);
		return label;
	}

	/// <summary>A collider of the widget's size, so rays and clicks find it.</summary>
	public static BoxCollider Box(GameObject go, float w, float h, float d = 0f)
	{
		return go.Add<BoxCollider>(b => b.size = new Vector3(w, h, d));
	}

	/// <summary>A button (sprite, collider, UIButton) whose click calls target's method, when one is named.</summary>
	public static GameObject Button(Transform parent, string name, MonoBehaviour target, string method, float x = 0f, float y = 0f, int w = 200, int h = 80)
	{
		GameObject go = Obj(name, parent, x, y);
		go.Add<UISprite>(s => { s.width = w; s.height = h; });
		Box(go, w, h);
		UIButton button = go.Add<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>A button that sends the target a message on click (NGUI's message button), reaching private methods.</summary>
	public static GameObject MessageButton(Transform parent, string name, GameObject target, string message, float x = 0f, float y = 0f)
	{
		GameObject go = Button(parent, name, null, null, x, y);
		go.Add<SendMessageOnClick>(s => { s.target = target; s.messageToSend = message; });
		return go;
	}

	public static UIToggle Toggle(Transform parent, string name, MonoBehaviour target, string method, bool startsActive, float x = 0f, float y = 0f)
	{
		GameObject go = Obj(name, parent, x, y);
		go.Add<UISprite>();
		Box(go, 100f, 100f);
		UIToggle toggle = go.Add<UIToggle>(t => t.startsActive = startsActive);
		if (target != null) toggle.onChange.Add(new EventDelegate(target, method));
		return toggle;
	}

	public static UISlider Slider(Transform parent, string name, float value, MonoBehaviour target = null, string method = null, float x = 0f, float y = 0f)
	{
		UISlider slider = Obj(name, parent, x, y).Add<UISlider>(s => s.value = value);
		if (target != null) slider.onChange.Add(new EventDelegate(target, method));
		return slider;
	}

	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>A blank placeholder sound of that name.</summary>
	public static AudioClip Clip(string name, float length = 1f)
	{
		if (!clips.TryGetValue(name, out AudioClip clip)) clips[name] = clip = new AudioClip { name = name, length = length };
		return clip;
	}

	/// <summary>A blank placeholder picture of that name.</summary>
	public static Texture2D Picture(string name, int w = 4, int h = 4)
	{
		return new Texture2D(w, h) { name = name };
	}

	/// <summary>A visible mesh with its own material.</summary>
	public static MeshRenderer Mesh(GameObject go, string texture = null)
	{
		return go.Add<MeshRenderer>(r => r.sharedMaterial = new Material { name = go.name, mainTexture = texture == null ? null : Picture(texture) });
	}

	/// <summary>A prefab template that Resources.Load finds by path; it never runs itself.</summary>
	public static GameObject Asset(string path, Func<GameObject> build)
	{
		GameObject go = Player.BuildAsset(build);
		Resources.Register(path, go);
		return go;
	}

	/// <summary>The language table and the loader that every scene carries (it keeps one copy alive).</summary>
	public static void Languages()
	{
		Obj("LanguageDictionary").Add<LanguageDictionary>(d =>
		{
			d.defaultText = Resources.Load<TextAsset>("Languages");
			d.variantTextures = new List<Texture2D>();
		});
	}
}
