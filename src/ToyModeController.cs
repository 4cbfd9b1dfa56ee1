/*
 * Runs toy mode. It keeps its own list of tracked DataNodes, shows the toy whose GameObject name
 * matches the first node's title, and routes the roar, attack and feed buttons to that toy. Every
 * tracker change, tracking-cover change and toggle press funnels into UpdateToys, which rebuilds
 * toy and button visibility from toysActive and the list. Feeding is a coroutine: it throws food
 * in an arc, walks the toy to it, shrinks it while the toy eats and ends with a roar. StopFeeding
 * cancels it, and it runs before every other action and from the toy's joystick handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToyModeController : MonoBehaviour
{
    public static bool toyModeActive = false;
    /// <summary>
    /// Set in Awake; the last controller to wake is the one kept.
    /// </summary>
    public static ToyModeController instance;
    public MainController mainController;

    public GameObject toyModeToggleParent;
    public GameObject roarAttackButtons;
    public UIToggle toyModeOn;
    public UIToggle toyModeOff;
    public GameObject toyParent;
    public ToyModeActions[] toys;
    public ToyModeActions activeToy;
    public DataNode currentData;

    /// <summary>
    /// Handle of the feeding coroutine, kept so StopFeeding can cancel it; it is not cleared when
    /// the routine ends.
    /// </summary>
    private Coroutine feedRoutine;

    private bool feeding;
    /// <summary>
    /// The toy the current feed was started for; Update cancels the feed if the active toy changes.
    /// </summary>
    private ToyModeActions feedToy;
	public GameObject carnivoreFood;
	public GameObject herbivoreFood;
	private GameObject spawnedFood;
    public bool toysActive;
	public Camera uiCam;





    private List<DataNode> knownTrackers = new List<DataNode>();
	
	
	
	
	
	/// <summary>
	/// Starts with toy mode off: every toy, the buttons and the toy parent are hidden, and the
	/// toggles are set to off.
	/// </summary>
	void Awake()
	{
        instance = this;
		foreach(ToyModeActions toy in toys)
		{
			toy.gameObject.SetActive(false);
		}
		roarAttackButtons.SetActive(false);
        toyParent.SetActive(false);
        toyModeOn.value = false;
        toyModeOff.value = true;
	}
    
	
    void Update()
    {
        if (toysActive)
        {
			if (feeding && activeToy != feedToy) StopFeeding();
            // The toy parent follows the first tracked node on each frame.
            if (mainController.knownTrackers.Count > 0) toyParent.transform.position = knownTrackers[0].transform.position;
        }
    }
	
	
	public void FoundTracker(DataNode go)
	{
		// Duplicates are ignored, so a repeated found event leaves one entry.
		if (!knownTrackers.Contains(go)) knownTrackers.Add(go);
		UpdateToys();
	}
	
	public void LostTracker(DataNode go)
	{
		if (knownTrackers.Contains(go)) knownTrackers.Remove(go);
		UpdateToys();
	}
	
	
	/// <summary>
	/// Clears activeToy first. With toys off or no trackers it ends null, and the button handlers
	/// then do nothing.
	/// </summary>
	private void UpdateToys()
    {
        Debug.Log("Update toys - toysActive: " + toysActive);
        
		roarAttackButtons.SetActive(toysActive);
        toyParent.SetActive(toysActive);
		activeToy = null;
		if (toysActive && knownTrackers.Count>0)
		{
			currentData = knownTrackers[0];
			foreach(ToyModeActions toy in toys)
			{
				// The creature is picked by matching its GameObject name to the node title; if
				// nothing matches, every toy is hidden and activeToy stays null.
				if (currentData.title == toy.name)
				{
					activeToy = toy;
					toy.gameObject.SetActive(true);
				}
				else
				{
					toy.gameObject.SetActive(false);
				}
			}
        }
        else
		{
			foreach(ToyModeActions toy in toys)
			{
				toy.gameObject.SetActive(false);
			}
		}
    }

    public void StopTracking()
    {
        StopFeeding();
        // StopFeeding runs before toysActive is cleared. The toggles go back to off, but
        // visibility is not rebuilt until UpdateToys runs.
        toysActive = false;
        toyModeOn.value = false;
        toyModeOff.value = true;
    }

    public void RoarButton()
    {
        if (activeToy != null)
        {
            StopFeeding();
                activeToy.Roar();
        }
    }




    public void AttackButton()
    {
        if (activeToy != null)
        {
            StopFeeding();
                activeToy.Attack();
        }
    }

    public void FeedAnimal()
    {
        if (activeToy != null)
        {
            StopFeeding();
                // Any running feed is stopped first, so food from an earlier throw is destroyed
                // before a new piece spawns.
                feedRoutine = StartCoroutine(FeedAnimalRoutine());
        }
    }

	public void StopFeeding()
	{
	    feeding = false;
		// StopCoroutine halts the routine at its current yield; the Destroy below removes food
		// left mid-flight or mid-shrink.
		if (feedRoutine != null) StopCoroutine(feedRoutine);
		if (spawnedFood != null) Destroy(spawnedFood);
		// A creature left eating with its food gone goes back to idle.
		if (feedToy != null && feedToy.currentState == ToyModeActions.ToyState.Eating) feedToy.currentState = ToyModeActions.ToyState.Idle;
	}

    private IEnumerator FeedAnimalRoutine()
    {
        feeding = true;
        feedToy = activeToy;
        // The toy stops before the throw, so targetPos, taken from its pose just below, stays in
        // front of it.
        activeToy.StopWalking(ToyModeActions.ToyState.Idle);

		if (activeToy.carnivore)
        {
			spawnedFood = Instantiate(carnivoreFood) as GameObject;
		}
		else
        {
			spawnedFood = Instantiate(herbivoreFood) as GameObject;
		}

		float tweenTime;
        float totalTweenTime;

        Vector3 startPos = Camera.main.transform.position + Vector3.down * 2;
        // Food lands foodDistance ahead of the toy, flattened to y = 0.
        Vector3 targetPos = activeToy.transform.position + activeToy.transform.forward * activeToy.foodDistance;
         targetPos.y = 0;
        spawnedFood.transform.position = startPos;
        spawnedFood.transform.rotation = Quaternion.identity;

        // Flight time is 0.05 s per unit of distance: a 20-unit throw takes 1 s.
        tweenTime = Vector3.Distance(startPos,targetPos) * 0.05f;
        Debug.Log("Food travel time: " + tweenTime);
        totalTweenTime = tweenTime;
        while (tweenTime > 0)
        {
            tweenTime -= Time.deltaTime;
            // percentage runs from 0 to 1 as the remaining time runs down.
            float percentage = 1 - tweenTime / totalTweenTime;
            Vector3 newPos = Vector3.Lerp(startPos,targetPos, percentage);
            // Height rises linearly to 3 at the halfway point and falls back to 0, a triangle
            // rather than a curve: at 25% the food sits 1.5 above the straight line.
            if (percentage < 0.5f)
            {
                newPos.y += Mathf.Lerp(0, 3, percentage / 0.5f);
            }
            else
            {
                newPos.y += Mathf.Lerp(3, 0, (percentage - 0.5f) / 0.5f);
            }
            spawnedFood.transform.position = newPos;
            yield return null;
        }

        Vector3 direction = activeToy.transform.position - targetPos;
        // direction points from the food to the toy, so the toy walks toward the food and stops
        // foodDistance short of it, on its own side.
        activeToy.WalkToPoint(targetPos + direction.normalized * activeToy.foodDistance);

        // Polls each frame until the toy leaves Walking, which its Update does within 0.25 units
        // of the destination.
        while (activeToy.currentState == ToyModeActions.ToyState.Walking)
        {
            yield return null;
        }

        activeToy.transform.LookAt(targetPos, Vector3.up);
        activeToy.currentState = ToyModeActions.ToyState.Eating;
        
        spawnedFood.transform.Find("Particles").gameObject.SetActive(true);
        // The timers are reused, and the food shrinks from full size to 0.001 over 3 seconds while
        // the toy eats.
        totalTweenTime = tweenTime = 3;
        while (tweenTime > 0)
        {
            tweenTime -= Time.deltaTime;
            spawnedFood.transform.localScale = Vector3.Lerp(Vector3.one * 1, Vector3.one * 0.001f, 1 - tweenTime / totalTweenTime);
            yield return null;
        }
        Destroy(spawnedFood);
        // Roar takes the toy out of Eating, and its Update returns it to Idle when the roar clip
        // ends.
        activeToy.Roar();
        feeding = false;
	}

    /// <summary>
    /// Covering hides the toggle and toy parent and turns toy mode off; uncovering shows them again
    /// and leaves toysActive as it was. UpdateToys then resets toyParent from toysActive, which
    /// overrides the line above.
    /// </summary>
    public void TrackingCover(bool _trackingCover)
    {
        toyModeToggleParent.SetActive(!_trackingCover);
        toyParent.SetActive(!_trackingCover);
        if (_trackingCover) StopTracking();
        UpdateToys();
    }




	public void ToggleToyMode()
	{
		// UIButton.current is the button that fired this callback; the pressed toggle sets
		// toysActive and the other mirrors it.
		if (UIButton.current.gameObject == toyModeOn.gameObject)
		{
			toysActive = toyModeOn.value;
			toyModeOff.value = !toysActive;
		}
		else if (UIButton.current.gameObject == toyModeOff.gameObject)
		{
			toysActive = !toyModeOff.value;
			toyModeOn.value = toysActive;
		}
		UpdateToys();
        DataNode.ToggleToyMode(toysActive);
    }


   
	
	/// <summary>
	/// Reports whether the UI camera's ray under the pointer hits, as its nearest collider, one on
	/// the UI layer.
	/// </summary>
	bool CheckUI()
	{
		RaycastHit hit;
		if (Physics.Raycast(uiCam.ScreenPointToRay(Input.mousePosition), out hit))
		{
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

}
