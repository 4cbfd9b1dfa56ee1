// Stand-in for UnityEngine's math types: Keyframe and AnimationCurve.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	// Keys are kept sorted by time; Evaluate interpolates linearly (tangents are stored but not used)
	// and holds the first/last value outside the keyed range.
	// Serializable (not readonly) so that Instantiate gives each copy its own keys, as Unity does.
	[System.Serializable]
	public class AnimationCurve
	{
		private List<Keyframe> keyList = new List<Keyframe>();

		public int length => keyList.Count;

		// Returns the index of the new key, or -1 when a key already exists at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time) i++;
			if (i < keyList.Count && keyList[i].time == key.time) return -1;
			keyList.Insert(i, key);
			return i;
		}

		internal float LastTime => keyList.Count == 0 ? 0f : keyList[keyList.Count - 1].time;

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (time <= keyList[0].time) return keyList[0].value;
			if (time >= keyList[n - 1].time) return keyList[n - 1].value;
			int hi = 1;
			while (keyList[hi].time < time) hi++;
			Keyframe a = keyList[hi - 1], b = keyList[hi];
			float t = (time - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * t;
		}
	}
}
