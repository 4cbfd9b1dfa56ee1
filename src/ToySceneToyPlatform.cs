/*
 * Handles one toy platform target. On found, it registers with the scene controller and a static
 * list, shows the toy, labels or skeleton to match the X-ray toggles, and can respawn a labels
 * crate. On lost, it undoes that and resets its transform. The first qualifying tap breaks the
 * crate and scales the labels in; later taps open the viewer on its data node. An inactivity timer
 * brings back the tap prompt after the labels have been viewed, and forceOn and forceOff fake
 * tracking events on the next frame.
 */
using UnityEngine;
using Vuforia;
using System.Collections.Generic;

public class ToySceneToyPlatform : MonoBehaviour, ITrackableEventHandler
{
	public List<GameObject> tapMeObjects;
	public ToySceneController toySceneController;
	public DataNode myDataNode;
	public GameObject myToy;
	public GameObject labelsObject;
	public GameObject skeletonObject;
	private bool xRayModeActive;
	private float inactivityTimer;
	private float totalInactivityTime = 30;
	
	public GameObject myLabelsCratePrefab;
	private GameObject myLabelsCrate;
	private LabelFlair myLabelFlair;
	
	/// <summary>
	/// Shared by all platforms; each instance adds itself on found and removes itself on lost.
	/// </summary>
	private static List<ToySceneToyPlatform> trackedToys = new List<ToySceneToyPlatform>();
	
	public bool forceOn;
	public bool forceOff;
	
	private bool isTracking;
	private bool ignoreNextLostTracking;
	private bool tappedLabels;
	public GameObject myTapMe;
	
	
	void Awake()
	{
		// Starts true, so no labels crate spawns unless something sets this false.
		labelsCrateTapped = true;
		myLabelFlair = labelsObject.GetComponent<LabelFlair>();
	}
	

	void Start() 
	{
		TrackableBehaviour trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour != null)
		{
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}

	void Update()
	{
		if (forceOn)
		{
			forceOn = false;
			OnTrackingFound();
		}
		if (forceOff)
		{
			forceOff = false;
			OnTrackingLost();
		}
		
		// After the viewer has been opened, 30 seconds outside it clear tappedLabels so
		// UpdateTracking shows the tap prompt again; the timer then restarts.
		if (isTracking && tappedLabels && !Viewer.isActive)
		{
			inactivityTimer -= Time.deltaTime;
			if (inactivityTimer < 0)
			{
				tappedLabels = false;
				UpdateTracking();
				inactivityTimer = totalInactivityTime;
			}
		}
	}
	
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus)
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
	
	public bool cardIsTracking{
		get{
			return isTracking;
		}
	}


	void OnTrackingFound()
	{
		// With the language locked and not English, a found event only shows the validation
		// screen, and the next lost event is swallowed so the controller's list is left untouched.
		if (!AuthCheck.IsLanguageUnlocked() && LanguageDictionary.currentLanguage != "English")
		{
			ignoreNextLostTracking = true;
			toySceneController.LanguageValidation.SetActive(true);
			return;
		}
		
		
		toySceneController.FoundTracker(gameObject);
		if (!trackedToys.Contains(this)) trackedToys.Add(this);
		isTracking = true;
		xRayModeActive = false;
		inactivityTimer = totalInactivityTime;
		
		UpdateTracking();
	}
	
	
	void OnTrackingLost()
	{
		if (ignoreNextLostTracking)
		{
			ignoreNextLostTracking = false;
			return;
		}
		
		toySceneController.LostTracker(gameObject);
		if (trackedToys.Contains(this)) trackedToys.Remove(this);
		isTracking = false;
		UpdateTracking();
		// Lost platforms move back to the origin with no rotation.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
	
	public bool crateDetonated{get;set;}
	public bool labelsCrateTapped{get;set;}
	
	
	public void UpdateTracking()
	{
		if (isTracking)
		{
			TurnOffCrateCreature();
			
			if (!labelsCrateTapped)
			{
				// Each refresh clones a fresh crate from the prefab into the prefab's parent with
				// its local pose, replacing any earlier copy.
				if (myLabelsCrate != null) Destroy(myLabelsCrate);
			
				myLabelsCrate = Instantiate(myLabelsCratePrefab) as GameObject;
				myLabelsCrate.transform.parent = myLabelsCratePrefab.transform.parent;
				myLabelsCrate.transform.localPosition = myLabelsCratePrefab.transform.localPosition;
				myLabelsCrate.transform.localRotation = myLabelsCratePrefab.transform.localRotation;
				myLabelsCrate.transform.localScale = myLabelsCratePrefab.transform.localScale;
				myLabelsCrate.SetActive(true);
				myLabelsCrate.name = myLabelsCratePrefab.name;
			}
		}
		else
		{
			TurnOffCrateCreature();
			if (myLabelsCrate != null) Destroy(myLabelsCrate);
		}
		
		
		myToy.SetActive(isTracking);
		// Labels show when X-ray is off, or when X-ray and the labels toggle are both on.
		labelsObject.SetActive((toySceneController.toyModeXrayLabelsActive && toySceneController.toyModeXrayActive) || (!toySceneController.toyModeXrayActive));
		skeletonObject.SetActive(toySceneController.toyModeXrayActive);
		myTapMe.SetActive(isTracking && !tappedLabels);
		if (isTracking && labelsCrateTapped) myLabelFlair.ScaleLabelsIn();
		
		// The collider is off while untracked, so taps cannot hit the platform.
		GetComponent<Collider>().enabled = isTracking;
	}
	
	void TurnOffCrateCreature()
	{
		myTapMe.SetActive(false);
	}
	
	public void OnTap()
	{
		// While a crate exists and the labels are not scaled in, a tap breaks the crate; any other
		// tap opens the viewer.
		if (myLabelsCrate != null && !myLabelFlair.labelsScaledIn)
		{
			myLabelsCrate.SendMessage("triggerBreak");
			myLabelFlair.ScaleLabelsIn();
			labelsCrateTapped = true;
			toySceneController.UpdateTrackingGUI();
		}
		else
		{
			tappedLabels = true;
			myTapMe.SetActive(false);
			Viewer.SetNode(myDataNode);
		}
	}
}
