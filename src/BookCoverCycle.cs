/*
 * Spawns one prefab at a time from a list of Resources names onto a tracked book cover, and lets
 * the user step through the list, spin the prefab by dragging and resize it by pinching. Tracking
 * found calls Show, which respawns the prefab at the current index as a child of the cover.
 * Tracking lost calls Stop, which destroys it. The index and the spawned object are static, so
 * every instance shares one cycle position and one live object, which isTracking exposes to other
 * classes.
 */
using UnityEngine;
using Vuforia;
using System;

public class BookCoverCycle : MonoBehaviour,ITrackableEventHandler
{
    public static BookCoverCycle instance = null;

    public string[] PrefabCycles;
    /// <summary>
    /// Static, so it is shared by all covers; it starts at 0, so the first Show spawns
    /// PrefabCycles[0].
    /// </summary>
    static int index;
    static GameObject activeCycle;

    /// <summary>
    /// False after a prefab whose name contains "Toy" is spawned and true for any other; it keeps
    /// its last value after Stop.
    /// </summary>
    public static bool isTrackingPlatter;

    public void Last()
    {
        // Wraps backward: with 3 names, index 0 becomes 2.
        index--;
        if (index < 0)
        {
            index = PrefabCycles.Length - 1;
        }
        SpawnObject();
    }

    public void Next()
    {
        index++;
        if (index >= PrefabCycles.Length)
        {
            index = 0;
        }
        SpawnObject();
    }

    private void SpawnObject()
    {
        if (activeCycle != null)
        {
            Destroy(activeCycle);
        }

        string prefabName = PrefabCycles[index];

        activeCycle = Instantiate(Resources.Load(prefabName)) as GameObject;
        if (prefabName.Contains("Toy"))
        {
            activeCycle.transform.Find("GameObject").Find("Labels").gameObject.SetActive(true);
            isTrackingPlatter = false;
        }
        else
        {
            isTrackingPlatter = true;
        }
                


        activeCycle.transform.position = transform.position;
        activeCycle.transform.rotation = transform.rotation;
        activeCycle.transform.parent = transform;
        activeCycle.transform.localScale = Vector3.one * scale;

        if (activeCycle.GetComponent<AudioSource>())
        {
            activeCycle.GetComponent<AudioSource>().Play();
        }

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    public void Show()
    {
        // Stepping back and then calling Next respawns the prefab at the current index, wrap
        // included: from 0 the index becomes -1, and Next returns it to 0.
        index--;
        Next();
    }

    public void Stop()
    {
        if (activeCycle != null)
        {
            Destroy(activeCycle);
        }

        activeCycle = null;
    }

    public static bool isTracking
    {
        get { return activeCycle != null && activeCycle.activeSelf == true;  }
    }




    // this is attached to a book cover image target used to spin a 3d object

    public float scale = 1;

    private GameObject myTapMe;

    public bool forceOn;
    public bool forceOff;

    private void Start()
    {
        GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);


        myTapMe = transform.Find("Cover_TapMe").gameObject;
        myTapMe.SetActive(false);
    }

    private void Update()
    {
        if (forceOn)
        {
            OnTrackingFound();
            forceOn = false;
        }
        if (forceOff)
        {
            OnTrackingLost();
            forceOff = false;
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
			// While the Viewer is active, a found status is ignored entirely, so neither Show nor
			// the lost path runs.
			if (!Viewer.isActive) {
            OnTrackingFound();
			}
        }
        else
        {
            OnTrackingLost();
        }
    }
    private bool ignoreNextLostTracking;
    private void OnTrackingFound() {
			// With a locked non-English language nothing is spawned and the validation panel is
			// shown; the flag makes the next lost event return early, so the lost path does not
			// undo a find that never took effect.
			if (!AuthCheck.IsLanguageUnlocked() && LanguageDictionary.currentLanguage != "English")
			{
				ignoreNextLostTracking = true;
				if(MainController.i != null)
				{
					MainController.i.LanguageValidation.SetActive(true);
				}
				return;
            }

			instance = this;
			
			Show();
			

        if (ToyModeController.instance != null)
        {
            ToyModeController.instance.TrackingCover(true);
        }

			
			TrackingBeep.PlayBeep();

        // Removing before adding keeps each handler subscribed once, even when found fires several
        // times without a lost in between.
        FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;
        FingerGestures.OnPinchMove += HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove += HandleFingerGesturesOnDragMove;

			if (myTapMe!=null) {
				myTapMe.SetActive(true);
			}
    }

    private void OnTrackingLost()
    {
			if (ignoreNextLostTracking)
			{
				ignoreNextLostTracking = false;
				return;
			}

        Stop();

        if (ToyModeController.instance != null)
        {
            ToyModeController.instance.TrackingCover(false);
        }

        FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;


			if (myTapMe!=null) {
				myTapMe.SetActive(false);
			}


    }
    private void OnDestroy()
    {
        FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;
    }

    private void HandleFingerGesturesOnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        // A horizontal drag spins the object about its own up axis, scaled by frame time: with
        // width 1000, delta.x -100 and deltaTime 0.016 it turns 360*0.016*0.1*57.3, about 33
        // degrees, and dragging right turns it the other way.
        float screenRatio = -delta.x / Screen.width;
        activeCycle.transform.Rotate(Vector3.up, 360 * Time.deltaTime * screenRatio * Mathf.Rad2Deg);
    }

    private void HandleFingerGesturesOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        // This local shadows the field, so this.scale is the base: with base 1, width 1000,
        // current size 1 and delta 200 the result is 1.2, kept within 0.25 to 2 times the base.
        float scale = activeCycle.transform.localScale.x;
        scale = Mathf.Clamp(scale + (delta / Screen.width), this.scale * 0.25f, this.scale * 2);
        activeCycle.transform.localScale = Vector3.one * scale;
    }
}
