// Stand-in for iTween: a component that tweens position, scale or a value over (scaled) time with the
// ease types the game uses, sending onupdate by message. A new tween of the same kind replaces the old.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring }

	enum Kind { Move, Scale, Value }

	Kind kind;
	Vector3 from, to;
	bool isLocal;
	float time, elapsed;
	EaseType ease;
	string onUpdate;
	GameObject onUpdateTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is dropped silently here, whereas iTween's Hash logs an error
		// and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args["islocal"] is bool b && b;
		Vector3 start = local ? target.transform.localPosition : target.transform.position;
		Begin(target, Kind.Move, start, (Vector3)args["position"], local, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Begin(target, Kind.Scale, target.transform.localScale, (Vector3)args["scale"], true, args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Begin(target, Kind.Value, new Vector3(Convert.ToSingle(args["from"]), 0f), new Vector3(Convert.ToSingle(args["to"]), 0f), false, args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	static void Begin(GameObject target, Kind kind, Vector3 from, Vector3 to, bool local, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind)
			{
				old.enabled = false;
				Destroy(old);
			}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.from = from;
		t.to = to;
		t.isLocal = local;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		// A missing easetype falls back to linear here, while iTween's default ease is
		// easeOutExpo.
		t.ease = args["easetype"] is EaseType e ? e : EaseType.linear;
		t.onUpdate = args["onupdate"] as string;
		t.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
	}

	/// <summary>A spring overshoots and settles, landing exactly on the end.</summary>
	static float Ease(EaseType ease, float t)
	{
		if (ease == EaseType.spring) return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * (1f - t) * (1f - t);
		return t;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		bool done = time <= 0f || elapsed >= time;
		Vector3 v = done ? to : from + (to - from) * Ease(ease, elapsed / time);
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) transform.localPosition = v;
				else transform.position = v;
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
			case Kind.Value:
				if (onUpdate != null && onUpdateTarget != null) onUpdateTarget.SendMessage(onUpdate, v.x);
				break;
		}
		if (!done) return;
		enabled = false;
		Destroy(this);
	}
}
