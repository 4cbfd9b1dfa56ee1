/*
 * Counts taps while enabled and plays the particle system on the tenth one, restarting the count
 * whenever Viewer is active.
 */
using UnityEngine;

public class SecretGesture : MonoBehaviour {

	public ParticleSystem ps;

	int taps;

	void OnDisable () {
		FingerGestures.OnTap-=tap;
	}

	void OnEnable () {
		FingerGestures.OnTap+=tap;
	}

	void tap(Vector2 fingerPos)
	{
		if(Viewer.isActive)
		{
			taps = 0;
		}

		taps ++;
		if(taps == 10 && ps != null)
		{
			ps.Play();
		}
	}
}
