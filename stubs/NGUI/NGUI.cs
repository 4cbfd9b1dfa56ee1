// Stand-in for NGUI, the game's UI kit: widgets (colour, alpha, size), labels, sprites, textures,
// panels, scroll views, the root, inputs, toggles, sliders and buttons with their event delegates.
// A click is the OnClick message, as NGUI sends it; toggles and buttons answer it with their delegates.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIScrollView : MonoBehaviour
{
	Vector3 start;

	void Awake() { start = transform.localPosition; }

	/// <summary>The mouse wheel over the view (the host's `send PATH Scroll DELTA`): the content moves up by delta.</summary>
	public void Scroll(float delta) { transform.localPosition += new Vector3(0f, delta, 0f); }

	/// <summary>Scrolls the content back to where it started.</summary>
	public void ResetPosition() { transform.localPosition = start; }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>The height of the UI in its own units.</summary>
	public int activeHeight = 1080;
}

public class UICamera : MonoBehaviour
{
	/// <summary>The camera of the first active UICamera.</summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera ui = FindObjectsOfType<UICamera>().FirstOrDefault(c => c.enabled);
			return ui == null ? null : ui.GetComponent<Camera>();
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	public UILabel label;
}

public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			if (d.target != null) Messages.Call(d.target, d.methodName, null, false);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive;
	public bool instantTween;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool isActive;
	bool initialized;

	/// <summary>Before Start the value is the starting one; after, a change runs onChange with current set.</summary>
	public bool value
	{
		get { return initialized ? isActive : startsActive; }
		set
		{
			if (!initialized)
			{
				startsActive = value;
				return;
			}
			if (isActive == value) return;
			isActive = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void Start()
	{
		isActive = startsActive;
		initialized = true;
	}

	void OnClick() { value = !value; }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}

public static class NGUITools
{
	/// <summary>Prints the sound; there is no audio device.</summary>
	public static void PlaySound(AudioClip clip) { PlaySound(clip, 1f); }

	public static void PlaySound(AudioClip clip, float volume)
	{
		if (clip != null) Player.Output.WriteLine("[sound] " + clip.name);
	}
}
