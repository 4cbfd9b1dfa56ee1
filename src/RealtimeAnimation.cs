/*
 * Each LateUpdate, samples every playing clip at the real time since Start, wrapped by the clip
 * length, so time scale has no effect.
 */
using UnityEngine;

public class RealtimeAnimation : MonoBehaviour
{
	private float startTime;
	
	void Start ()
	{
		startTime = Time.realtimeSinceStartup;
	}
	
	void LateUpdate ()
	{
		foreach (AnimationState animState in GetComponent<Animation>() )
		{
			if (GetComponent<Animation> ().IsPlaying (animState.name))
			{
				animState.clip.SampleAnimation (gameObject, (Time.realtimeSinceStartup - startTime) % animState.length);
			}
		}
	}
}
