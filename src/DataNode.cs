/*
 * Drives a tracked book page. When its image target is found, it spawns or re-shows a toy or
 * platter prefab loaded from Resources by the page title; when the target is lost, it hides that
 * prefab rather than destroying it. The prefabs and their owning pages are static, so at most one
 * toy and one platter exist across all pages, and a newly found page destroys another page's
 * prefab. SetChild does the hiding and records each prefab's state in a shared dictionary that
 * isTracking and RespawnPlatter read. Content properties read from cloneData when it is set, and
 * drag and pinch act on the current prefab except in toy mode.
 */
using UnityEngine;
using System;
using Vuforia;
using System.Collections.Generic;

public class DataNode : MonoBehaviour,ITrackableEventHandler {
	
	/// <summary>
	/// Codes returned by isTracking; BOTH equals TOY | PLATTER, since 1 | 2 = 3.
	/// </summary>
	public const int TRACKING_NONE = 0;
	public const int TRACKING_TOY = 1;
	public const int TRACKING_PLATTER = 2;
	public const int TRACKING_BOTH = 3;

    /// <summary>
    /// Holds the last visibility SetChild gave each spawned prefab; it is created lazily, so
    /// IsChildActive treats a null dictionary or an unknown prefab as hidden.
    /// </summary>
    private static Dictionary<GameObject, bool> childActiveDirectory;

    public enum FirstItem { Model, Scene, Video }
    public FirstItem startWith;
    public string spawnPrefab;
    private GameObject watchedPrefab;

    /// <summary>
    /// When set, each content getter returns the clone's field instead of this node's own.
    /// </summary>
    public DataNode cloneData;
	
	[SerializeField] private string _VideoName = null;
	[SerializeField] private string _ModelPrefab = null;
	[SerializeField] private string _ScenePrefab = null;
	[SerializeField] private AudioClip _NameAudio = null;
	[SerializeField] private AudioClip _FunFactAudio = null;
	[SerializeField] private string _Title = null;
	[SerializeField] private NodeInfo _NodeInfo = new NodeInfo();
	[SerializeField] private bool _HasSkeleton = false;
	[SerializeField] private bool _IsVRNode = false;

    private static bool IsChildActive(GameObject child)
    {
        if (childActiveDirectory == null)
        {
            return false;
        }
        if (!childActiveDirectory.ContainsKey(child))
        {
            return false;
        }
        return childActiveDirectory[child];
    }

    public String videoName
    {
      	get
		{
			if (cloneData != null)
			{
				return cloneData._VideoName;
			}
			return _VideoName;
		}
      	set
		{
			if (cloneData != null)
			{
				// Only videoName writes through to cloneData.
				cloneData._VideoName = value;
			}
			else
			{
				_VideoName = value;
			}
		}
    }

	public String modelPrefab
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._ModelPrefab;
			}
			return _ModelPrefab;
		}
		set
		{
			// Writes this node's own field even when cloneData is set, so the getter keeps
			// returning the clone's value; the setters below behave the same way.
			_ModelPrefab = value;
		}
	}

	public String scenePrefab
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._ScenePrefab;
			}
			return _ScenePrefab;
		}
		set
		{
			_ScenePrefab = value;
		}
	}

    public AudioClip nameAudio
    {
      	get
		{
			if (cloneData != null)
			{
				return cloneData._NameAudio;
			}
			return _NameAudio;
		}
      	set
		{
			_NameAudio = value;
		}
    }
		
	public AudioClip audioFunFact
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._FunFactAudio;
			}
			return _FunFactAudio;
		}
		set
		{
			_FunFactAudio = value;
		}
	}

	public String title
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._Title;
			}
			return _Title;
		}
		set{
			_Title = value;
		}
	}

	public NodeInfo nodeInfo
	{
        get
        {
			if (cloneData != null)
			{
				return cloneData._NodeInfo;
			}
          	return _NodeInfo;
        }
        set
        {
          	_NodeInfo = value;
        }
	}
	
	public String funFact{
		get{return nodeInfo.definition;}
	}
	
	public String funFactKey{
		// For example, title "Lion" gives "Lion_About"; the title comes from cloneData when that
		// is set.
		get{return title + "_About";}
	}

	public bool hasSkeleton
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._HasSkeleton;
			}
			return _HasSkeleton;
		}
		set
		{
			_HasSkeleton = value;
		}
	}

	public bool isVRNode
	{
		get
		{
			if (cloneData != null)
			{
				return cloneData._IsVRNode;
			}
			return _IsVRNode;
		}
		set
		{
			_IsVRNode = value;
		}
	}

    public static bool RespawnPlatter()
    {
        // Respawns only when SetChild last showed the platter, not when it is merely hidden after
        // tracking loss.
        if (activePlatterPage != null && activePlatterPrefab != null && IsChildActive(activePlatterPrefab))
        {
            // The page is kept in a local because the static is cleared before OnTrackingFound
            // runs; activePlatterPage is set only in the Scene branch, so that call instantiates a
            // fresh platter on the same page.
            var platterPage = activePlatterPage;
            platterPage.OnTrackingLost();
            Destroy(activePlatterPrefab);
            activePlatterPage = null;
            activePlatterPrefab = null;
            platterPage.OnTrackingFound();
            return true; // its there
        }
        return false; // its not there
    }

    /// <summary>
    /// Every prefab is reset to this local scale when its page is found, and pinching is bounded to
    /// 0.02 to 0.16, a quarter to twice this value.
    /// </summary>
    private const float activeToyPlatterStartScale = 0.08f;

    public static void ResetToyRotScale()
    {
        if (activeToyPrefab)
        {
            activeToyPrefab.transform.localRotation = Quaternion.identity;
            activeToyPrefab.transform.localScale = Vector3.one * activeToyPlatterStartScale;
        }
    }
    
    /// <summary>
    /// Shared by all nodes, so at most one page owns the toy and one owns the platter at any time.
    /// </summary>
    private static DataNode activeToyPage;
    private static DataNode activePlatterPage;

    private static GameObject activeToyPrefab;
    private static GameObject activePlatterPrefab;

	private GameObject myTapMe;


	private void Start() {

        if (LanguageDictionary.LoadAlternateLanguageVO)
        {
            // For example, title "Lion" and language "Spanish" load "Lion-ff-Spanish" and
            // "Lion-n-Spanish"; a missing clip leaves null.
            this.audioFunFact = Resources.Load(this.title + "-ff-" + LanguageDictionary.currentLanguage) as AudioClip;
            this.nameAudio = Resources.Load(this.title + "-n-" + LanguageDictionary.currentLanguage) as AudioClip;
        }

        // VR nodes stop here: they are not registered for tracking events, and myTapMe stays null.
        if(isVRNode)
		{
			return;
		}

		TrackableBehaviour myTrackableBehavior = GetComponent<TrackableBehaviour>();
		if (myTrackableBehavior != null) {
			myTrackableBehavior.RegisterTrackableEventHandler (this);
		}

		TurnOffTapMe();
	}

	public void TurnOffTapMe()
	{
		// Without a TapMe child, myTapMe stays null and every later TapMe step is skipped.
		if(transform.Find("TapMe")){
			myTapMe = transform.Find("TapMe").gameObject;
			
			myTapMe.SetActive(false);
		}
		
	}

	public bool forceOn;
	public bool forceOff;

	private void Update() {
		if (forceOn) {
			forceOn = false;
			OnTrackingFound ();
		}
		if (forceOff) {
			forceOff  = false;
			OnTrackingLost ();
		}
	}
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus, 
		TrackableBehaviour.Status newStatus)
	{
		if ( (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED ||
			newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ) 

		)
		{
			OnTrackingFound();
		}
		else
		{
			OnTrackingLost();
		}
	}

    private bool ignoreNextLostTracking;

    private bool listenersActive;
    private static bool toyModeActive;

    private void OnTrackingFound()
    {
        // An inactive page ignores tracking; OnTrackingLost has the same guard.
        if (!gameObject.activeSelf)
        {
            return;
        }

		// Same language gate as the cover: nothing spawns, and the flag makes the next lost event
		// return early.
		if (!AuthCheck.IsLanguageUnlocked() && LanguageDictionary.currentLanguage != "English")
		{
			ignoreNextLostTracking = true;
			if(MainController.i != null)
			{
				MainController.i.LanguageValidation.SetActive(true);
			}
			return;
        }

        TrackingBeep.PlayBeep();
        if (startWith == FirstItem.Model)
        {
            // Another page's toy is destroyed; if this page already owns it, the hidden prefab is
            // kept and shown again, so its animations continue where they froze.
            if (activeToyPage != this)
            {
                Destroy(activeToyPrefab);
                activeToyPrefab = null;
            }

            activeToyPage = this;
            if (activeToyPrefab == null)
            {
                Debug.Log(title + " - Page - Toy");
                // The prefab must be named title + " - Page - Toy", for example "Lion - Page -
                // Toy".
                watchedPrefab = activeToyPrefab = Instantiate(Resources.Load(title + " - Page - Toy", typeof(GameObject)), transform.position, transform.rotation) as GameObject;
            }

            // Inactive while ToyModeController reports toys active, yet SetChild still marks it
            // shown, so isTracking counts it.
            activeToyPrefab.SetActive(!ToyModeController.instance.toysActive);
            SetChild(activeToyPrefab, true);
        }

        if (startWith == FirstItem.Scene)
        {
            if (activePlatterPage != this)
            {
                Destroy(activePlatterPrefab);
                activePlatterPrefab = null;
            }

            activePlatterPage = this;
            if (activePlatterPrefab == null)
            {
                watchedPrefab = activePlatterPrefab = Instantiate(Resources.Load(title + " - Page - Platter", typeof(GameObject)), transform.position, transform.rotation) as GameObject;
            }

            activePlatterPrefab.SetActive(!ToyModeController.instance.toysActive);
            SetChild(activePlatterPrefab, true);
        }

        // watchedPrefab is set only by the Model or Scene branch, so a node starting with Video
        // has none to place.
        if (watchedPrefab)
        {
            // Every find snaps the prefab back to the page pose and the start scale, so earlier
            // drag and pinch changes are lost.
            watchedPrefab.transform.position = transform.position;
            watchedPrefab.transform.rotation = transform.rotation;
            watchedPrefab.transform.parent = transform;
            watchedPrefab.transform.localScale = Vector3.one * activeToyPlatterStartScale;
        }

        AddListeners();

        // The page's collider is on only while the page is tracked; OnTrackingLost turns it off.
        GetComponent<Collider>().enabled = true;

        // unload unused stuff after sliding in an asset
        Resources.UnloadUnusedAssets();
        GC.Collect();

        if (MainController.i)
        {
            MainController.i.FoundTracker(gameObject);
        }

        if (myTapMe)
        {
            if (toyModeActive)
            {
                myTapMe.SetActive(false);
            }
            else
            {
                myTapMe.SetActive(true);
            }
        }

        ToyModeController.instance.FoundTracker(this);
    }

    private void HandleFingerGesturesOnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (toyModeActive)
        {
            return;
        }
        if (!watchedPrefab)
        {
            return;
        }
        // Doubled compared with the cover: with width 1000, delta.x -100 and deltaTime 0.016 the
        // ratio is 0.2, giving about 66 degrees.
        float screenRatio = -delta.x / Screen.width;
        screenRatio *= 2;
        watchedPrefab.transform.Rotate(Vector3.up, 360 * Time.deltaTime * screenRatio * Mathf.Rad2Deg);
    }

    private void HandleFingerGesturesOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (toyModeActive)
        {
            return;
        }       

        // Pinch can fire for a page whose prefab was destroyed by another page, so the reference
        // is checked, as in drag.
        if (!watchedPrefab)
        {
            return;
        }

        // For example, 0.08 + 50/1000 = 0.13, while 0.08 + 100/1000 = 0.18 clamps to 0.16.
        float scale = watchedPrefab.transform.localScale.x;
        scale = Mathf.Clamp(scale + (delta / Screen.width), activeToyPlatterStartScale * 0.25f, activeToyPlatterStartScale * 2);
        watchedPrefab.transform.localScale = Vector3.one * scale;
    }

	private void OnTrackingLost() {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (ignoreNextLostTracking)
        {
            ignoreNextLostTracking = false;
            return;
        }

        // we hide the prefab so the timeline doesnt jump, rather than destroy it. still destroy it when a new object comes on

        if (activeToyPage == this && activeToyPrefab != null)
        {
            // Only the owning page hides a prefab; one taken over by another page is left alone.
            SetChild(activeToyPrefab, false);
        }
        if (activePlatterPage == this && activePlatterPrefab != null)
        {
            SetChild(activePlatterPrefab, false);
        }

        RemoveListeners();

        // The page itself returns to the world origin, and the hidden prefab, parented to it in
        // OnTrackingFound, moves with it.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        GetComponent<Collider>().enabled = false;

        if (MainController.i)
        {
            MainController.i.LostTracker(gameObject);
        }

        if (myTapMe)
        {
            myTapMe.SetActive(false);
        }

        ToyModeController.instance.LostTracker(this);

    }

    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void AddListeners()
    {
        // listenersActive makes adding and removing idempotent, so repeated found or lost events
        // neither subscribe twice nor unsubscribe twice.
        if (listenersActive)
        {
            return;
        }
        listenersActive = true;
        FingerGestures.OnPinchMove += HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove += HandleFingerGesturesOnDragMove;
    }

    private void RemoveListeners()
    {
        if (!listenersActive)
        {
            return;
        }
        listenersActive = false;
        FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
        FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;
    }

    public static void ToggleToyMode(bool _toyMode)
    {
        // Static, so toy mode blocks gestures and TapMe on every page.
        toyModeActive = _toyMode;
        // While the cover's object is live, both page prefabs are deactivated whatever the mode;
        // otherwise each is active only outside toy mode. SetActive works alongside SetChild, so a
        // prefab is seen only when both allow it.
        if (BookCoverCycle.isTracking)
        {
            if (activeToyPrefab)
            {
                activeToyPrefab.SetActive(false);
            }
            if (activePlatterPrefab)
            {
                activePlatterPrefab.SetActive(false);
            }
        }
        else
        {
            if (activeToyPrefab)
            {
                activeToyPrefab.SetActive(!toyModeActive);
            }
            if (activePlatterPrefab)
            {
                activePlatterPrefab.SetActive(!toyModeActive);
            }
            if(activePlatterPage && activePlatterPage.myTapMe)
            {
                activePlatterPage.myTapMe.SetActive(!_toyMode);
            }
            if (activeToyPage && activeToyPage.myTapMe)
            {
                activeToyPage.myTapMe.SetActive(!_toyMode);
            }
        }
    }

    public static int isTracking
    {
        get
        {
            // Reads the dictionary, not activeSelf, so a prefab deactivated by toy mode still
            // counts if SetChild last showed it; for example, toy shown and platter hidden returns
            // 1.
            var toyTracking = activeToyPrefab != null && IsChildActive(activeToyPrefab);
            var platterTracking = activePlatterPrefab != null && IsChildActive(activePlatterPrefab); 
            if (toyTracking && platterTracking)
            {
                return TRACKING_BOTH;
            }
            if (toyTracking)
            {
                return TRACKING_TOY;
            }
            if (platterTracking)
            {
                return TRACKING_PLATTER;
            }
            return TRACKING_NONE;
        }
    }

    /// <summary>
    /// Hides or shows a prefab without destroying it: animations freeze at speed 0, renderers,
    /// scripts and colliders toggle (inactive ones too, so a prefab hidden by toy mode is shown
    /// again when it comes back), sound and particles pause and resume.
    /// </summary>
    private void SetChild(GameObject obj, bool value)
    {
        if (childActiveDirectory == null)
        {
            childActiveDirectory = new Dictionary<GameObject, bool>();
        }

        if (!childActiveDirectory.ContainsKey(obj))
        {
            // Entries of prefabs destroyed since are dropped before a new one is added.
            foreach (GameObject dead in new List<GameObject>(childActiveDirectory.Keys))
            {
                // Unity's == makes a destroyed key equal null; the loop walks a copied key list
                // because removing from the dictionary while enumerating it would throw.
                if (dead == null) childActiveDirectory.Remove(dead);
            }
            childActiveDirectory.Add(obj, value);
        }
        else
        {   
            childActiveDirectory[obj] = value;
        }

        // Animations, renderers, scripts and colliders are gathered including inactive children;
        // sounds and particles come only from active ones.
        var animations = obj.GetComponentsInChildren<Animation>(true);
        foreach (var animation in animations)
        {
            foreach (AnimationState anim in animation)
            {
                anim.speed = (value) ? 1 : 0;
            }
        }
        var renderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            renderer.enabled = value;
        }
        var scripts = obj.GetComponentsInChildren<MonoBehaviour>(true);
        foreach (var script in scripts)
        {
            // Disabling every MonoBehaviour stops the prefab's own Update logic while it is
            // hidden.
            script.enabled = value;
        }
        var colliders = obj.GetComponentsInChildren<Collider>(true);
        foreach (var collider in colliders)
        {
            collider.enabled = value;
        }
        var sounds = obj.GetComponentsInChildren<AudioSource>();
        foreach (var sound in sounds)
        {
            if (value == false && sound.isPlaying)
            {
                sound.Pause();
            }
            // Only sources with a nonzero play position are played again, so showing the prefab
            // does not start a sound that was never started.
            if (value == true && sound.time != 0)
            {
                sound.Play();
            }
        }
        var particles = obj.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            if (value == true && particle.isPaused)
            {
                particle.Play();
            }
            if (value == false && particle.isPlaying)
            {
                particle.Pause();
            }
        }
    }
}
