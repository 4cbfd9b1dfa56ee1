/*
 * Listens to the Vuforia trackable on this object and keeps a static flag. The flag is true while
 * the status is detected, tracked or extended-tracked, and any other status clears it.
 */
using UnityEngine;
using Vuforia;

public class VRTracking : MonoBehaviour , ITrackableEventHandler
{
	public static VRTracking instance = null;


	static bool trackingVR = false;
	public static bool isTracking
	{
		get
		{
			return trackingVR;
		}
	}


	public AudioClip boop;
	void Awake()
	{
		if (VRTracking.instance != null)
		{
			VRTracking.instance = this;

		}
		VRTracking.instance = this;
	}
	void Start ()
	{
		GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);
	}
	
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
		    newStatus == TrackableBehaviour.Status.TRACKED ||            
		    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{          		
			
			OnTrackingFound();
		}
		else
		{
			
			OnTrackingLost();
		}
	}
	private void OnTrackingFound()
	{
		Debug.LogWarning("Tracking");
		NGUITools.PlaySound(boop);
		// The clip is cleared after the first find, so later finds pass null instead of the sound.
		boop = null;
		trackingVR = true;
	}
	
	private void OnTrackingLost()
	{
		trackingVR = false;
	}
}
