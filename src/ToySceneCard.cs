/*
 * Reacts to a Vuforia image target being found or lost by spawning or removing the content shown
 * on it. Tracking events, or the forceOn and forceOff flags, go through OnTrackingFound and
 * OnTrackingLost. These methods tell the ToySceneController, keep the static list of tracked cards
 * and call UpdateTracking. UpdateTracking tears the content down and, while tracking, respawns
 * either a platter loaded from Resources or a crate. Tapping a crate breaks it and swaps in the
 * platter, while tapping a platter opens Viewer on this card's data node.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToySceneCard : MonoBehaviour, Vuforia.ITrackableEventHandler {

	public static bool cardTracking
	{
		get
		{
			// True while any card is tracked; the list is static and shared by all cards, and a
			// destroyed card leaves it.
			return trackedCards.Count > 0;
		}
	}
	

	public ToySceneController toySceneController;

	GameObject spawnedPlatter;

	public GameObject cratePrefab;

	GameObject spawnedCrate;

	public DataNode myDataNode;

	/// <summary>
	/// Contains checks before each Add keep every card in the list at most once.
	/// </summary>
	static List<ToySceneCard> trackedCards = new List<ToySceneCard>();

	GameObject myTapMe;

	GameObject myTapMeToggle;

	public bool forceOn;
	public bool forceOff;

	bool isTracking;

	bool crateDestroyed = true;

	/// <summary>
	/// Set when a found event is refused for a locked language, so the next lost event is swallowed
	/// and the controller never hears of a loss for a tracker it was not told about.
	/// </summary>
	bool ignoreNextLostTracking = false;

	void Awake()
	{
		myTapMe = transform.Find("TapMe").gameObject;
		// A TapMe child with at least one child of its own must exist, or Awake fails.
		myTapMeToggle = myTapMe.transform.GetChild(0).gameObject;
	}

	void Start () {
		Vuforia.TrackableBehaviour trackableBehaviour = GetComponent<Vuforia.TrackableBehaviour> ();
        if (trackableBehaviour != null)
		{
            trackableBehaviour.RegisterTrackableEventHandler (this);
		}
	}

	void OnDestroy()
	{
		trackedCards.Remove(this);
	}

	void Update()
	{
		// Setting either flag simulates one found or lost event, and the flag then resets itself.
		if(forceOn)
		{
			forceOn = false;
			OnTrackingFound();
		}
		
		if(forceOff)
		{
			forceOff = false;
			OnTrackingLost();
		}
	}

	public void OnTrackableStateChanged (Vuforia.TrackableBehaviour.Status previousStatus, Vuforia.TrackableBehaviour.Status newStatus)
	{
		// Detected, tracked and extended tracked count as found; every other status counts as
		// lost.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
			newStatus == Vuforia.TrackableBehaviour.Status.TRACKED ||
		    newStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED) 
		{
			OnTrackingFound();
		} 

		else
		{
			OnTrackingLost();
		}
	}

	void OnTrackingFound()
	{
		// With languages locked and a language other than English, the card is not registered and
		// the validation object is shown instead.
		if(!AuthCheck.IsLanguageUnlocked() && LanguageDictionary.currentLanguage != "English")
		{
			ignoreNextLostTracking = true;
			toySceneController.LanguageValidation.SetActive(true);
			return;
		}

		toySceneController.FoundTracker (gameObject);
		
		if(!trackedCards.Contains(this))
		{
			trackedCards.Add(this);
		}
		
		// A move between detected, tracked and extended tracked keeps the spawned platter.
		if(isTracking) return;
		isTracking = true;
		
		UpdateTracking();
	}
	
	void OnTrackingLost()
	{

		if(ignoreNextLostTracking)
		{
			ignoreNextLostTracking = false;
			return;
		}
	
		toySceneController.LostTracker (gameObject);
		
		if(trackedCards.Contains(this))
		{
			trackedCards.Remove(this);
		}
		
		isTracking = false;
		
		UpdateTracking();
	}
	
	/// <summary>
	/// Rebuilds the spawned content of every card in the tracked list.
	/// </summary>
	public static void ResetAnimation()
	{
		foreach(ToySceneCard tsc in trackedCards)
		{
			tsc.ResetAnim();
		}
	}
	
	public void ResetAnim()
	{
		UpdateTracking();
	}

    /// <summary>
    /// Spawned content is always destroyed first and respawned only while tracking, so a lost card
    /// ends with nothing spawned, its hint hidden and its collider disabled.
    /// </summary>
    public void UpdateTracking()
    {
		myTapMe.SetActive(isTracking);

        GetComponent<Collider>().enabled = isTracking;

		DestroyObjects();

        if (isTracking)
        {
            SpawnObjects();
        }
    }

    void SpawnObjects()
    {
		if(crateDestroyed)
		{
			// The prefab is loaded by the name "<title> - Page - Platter", so each data node needs
			// a Resources prefab with exactly that name.
			spawnedPlatter = Instantiate(Resources.Load(myDataNode.title + " - Page - Platter")) as GameObject;
			spawnedPlatter.transform.parent = transform.Find("Platter");
			spawnedPlatter.transform.localPosition = Vector3.zero;
			spawnedPlatter.transform.localRotation = Quaternion.identity;
			spawnedPlatter.transform.localScale = Vector3.one;
		}
		else
		{
			spawnedCrate = Instantiate(cratePrefab);
			spawnedCrate.transform.parent = transform.Find("Platter");
			// The clone sits under the Platter child with the prefab's own local transform and is
			// then activated.
			spawnedCrate.transform.localPosition = cratePrefab.transform.localPosition;
			spawnedCrate.transform.localRotation = cratePrefab.transform.localRotation;
			spawnedCrate.transform.localScale = cratePrefab.transform.localScale;
			spawnedCrate.SetActive (true);
		}
    }

    void DestroyObjects()
    {
		if(spawnedCrate != null) Destroy (spawnedCrate);
		if(spawnedPlatter != null) Destroy(spawnedPlatter);

		Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// An intact crate is broken and replaced by the platter, and every other tracked card is
    /// rebuilt; otherwise the tap hides this card's hint and opens Viewer on its node.
    /// </summary>
    public void OnTap()
    {
		if(!crateDestroyed)
		{
			spawnedCrate.SendMessage("triggerBreak");
			
			// Set before SpawnObjects so that call takes the platter branch.
			crateDestroyed = true;
			
			// The crate is not destroyed here, which leaves it to run its break; the next
			// UpdateTracking on this card destroys it.
			SpawnObjects();
			
			foreach(ToySceneCard tsc in trackedCards)
			{
				if(tsc == this)
				{
					continue;
				}
				tsc.DestroyObjects();
				tsc.UpdateTracking();
			}
		}
		else
		{
			myTapMe.SetActive(false);
			myTapMeToggle.SetActive(false);
			
			Viewer.SetNode(myDataNode);
		}
    }
}
