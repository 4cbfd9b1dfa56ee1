// Stand-in for UnityEngine's audio, legacy animation, particles and navigation: plain state over
// simulated time. A sound plays for its clip's length (and is printed); an animation clip plays for its
// length (a blank 1 s clip where none was added) and replays its curves on the transform; as in Unity at
// run time, SetCurve sets curves only on a clip marked legacy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;

		/// <summary>A clip for a placeholder sound: the length comes from the WAV header.</summary>
		internal static AudioClip FromWav(byte[] data)
		{
			AudioClip clip = new AudioClip();
			if (data.Length >= 44)
			{
				int byteRate = BitConverter.ToInt32(data, 28);
				int size = BitConverter.ToInt32(data, 40);
				if (byteRate > 0) clip.length = size / (float)byteRate;
			}
			return clip;
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float spatialBlend;
		public bool playOnAwake = true;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float mTime;

		public bool isPlaying { get { return playing; } }

		/// <summary>The play position in seconds; it stays where a pause left it.</summary>
		public float time { get { return mTime; } set { mTime = value; } }

		public void Play()
		{
			if (clip == null) return;
			if (!playing && mTime == 0f) Player.Output.WriteLine("[sound] " + clip.name);
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			mTime = 0f;
		}

		internal override void EngineEnable()
		{
			if (playOnAwake) Play();
		}

		public void Pause() { playing = false; }

		internal override void EngineUpdate()
		{
			if (!playing || clip == null) return;
			mTime += Time.unscaledDeltaTime * Math.Abs(pitch);
			if (mTime < clip.length) return;
			if (loop) mTime = 0f;
			else Stop();
		}
	}

	public class AnimationClip : Object
	{
		internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
		float mLength = 1f;
		public bool legacy;

		/// <summary>A recorded clip lasts until its last key; a blank one lasts a second.</summary>
		public float length { get { return curves.Count == 0 ? mLength : curves.Values.Max(c => c.LastTime); } set { mLength = value; } }

		/// <summary>Only curves on the clip's own object (empty path) of the Transform are replayed; a clip that is not legacy takes none.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (legacy && relativePath == string.Empty && type == typeof(Transform)) curves[propertyName] = curve;
		}

		public void SampleAnimation(GameObject go, float time)
		{
			if (curves.Count == 0) return;
			Transform t = go.transform;
			Vector3 p = t.localPosition;
			Quaternion r = t.localRotation;
			foreach (var pair in curves)
			{
				float v = pair.Value.Evaluate(time);
				switch (pair.Key)
				{
					case "localPosition.x": p.x = v; break;
					case "localPosition.y": p.y = v; break;
					case "localPosition.z": p.z = v; break;
					case "localRotation.x": r.x = v; break;
					case "localRotation.y": r.y = v; break;
					case "localRotation.z": r.z = v; break;
					case "localRotation.w": r.w = v; break;
				}
			}
			t.localPosition = p;
			t.localRotation = r.normalized;
		}
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed = 1f;
		public float time;
		public bool enabled;

		public float length { get { return clip.length; } }
	}

	/// <summary>The legacy Animation component: named states played one at a time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		[NonSerialized] readonly List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] AnimationState current;

		public AnimationState this[string name] { get { return State(name); } }

		AnimationState State(string name)
		{
			AnimationState state = states.FirstOrDefault(s => s.name == name);
			if (state == null)
			{
				AnimationClip blank = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				state = new AnimationState { name = name, clip = blank };
				states.Add(state);
			}
			return state;
		}

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = newClip });
		}

		public bool isPlaying { get { return current != null; } }

		public bool IsPlaying(string name) { return current != null && current.name == name; }

		public bool Play() { return Play(clip != null ? clip.name : states.Count > 0 ? states[0].name : "default"); }

		public bool Play(string animation)
		{
			current = State(animation);
			current.time = 0f;
			current.enabled = true;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		public void Stop()
		{
			if (current != null) current.enabled = false;
			current = null;
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		internal override void EngineUpdate()
		{
			if (current == null || !enabled) return;
			current.time += Time.deltaTime * current.speed;
			current.clip.SampleAnimation(gameObject, Math.Min(current.time, current.length));
			if (current.time >= current.length) Stop();
		}
	}

	/// <summary>Keeps its play, pause and emission state.</summary>
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;

		public bool isPlaying { get { return playing; } }

		public bool isPaused { get { return paused; } }

		public void Play()
		{
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			if (!playing) return;
			playing = false;
			paused = true;
		}

		public void Stop() { playing = paused = false; }

		public void Clear() { }
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	/// <summary>Walks straight toward its destination at its speed each frame; there is no mesh to path on.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool isStopped;
		[NonSerialized] Vector3 mDestination;
		[NonSerialized] bool hasDestination;

		public Vector3 destination
		{
			get { return hasDestination ? mDestination : transform.position; }
			set
			{
				mDestination = value;
				hasDestination = true;
			}
		}

		public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, mDestination) : 0f; } }

		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

		/// <summary>As in Unity, a stopped agent stays stopped until isStopped is cleared.</summary>
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		public void Stop() { isStopped = true; }

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			hasDestination = false;
			return true;
		}

		public void Move(Vector3 offset) { transform.position += offset; }

		internal override void EngineUpdate()
		{
			if (!enabled || isStopped || !hasDestination) return;
			transform.position = Vector3.MoveTowards(transform.position, mDestination, speed * Time.deltaTime);
		}
	}
}
