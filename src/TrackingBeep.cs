/*
 * Plays a shared beep clip through a static call that uses the last instance to wake.
 */
using UnityEngine;

public class TrackingBeep : MonoBehaviour
{
	private static TrackingBeep me;
	public AudioClip beep;
	
	void Awake()
	{
		me = this;
	}
	
	public static void PlayBeep()
	{
		NGUITools.PlaySound(me.beep);
	}
}
