/*
 * Drives a 3D creature viewer built on Vuforia camera control, touch gestures from FingerGestures
 * and UI widgets. Selecting a data node loads its prefabs from Resources under one pivot and fills
 * in the name, fact text and audio. Drag and pinch gestures then rotate, move or scale that pivot.
 * A zoom mode swaps the panels for a camera panel, a joystick creature and Everyplay recording,
 * and ResetZoom restores the panels. The flags zoomActive, modelActive, beItActive and
 * startWithPlatter are shared by these handlers and decide which spawned child is active at any
 * moment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Vuforia;

/// <summary>
/// One non-tutorial instance is reached through the static i property. Static entry points such as
/// SetNode and SetNodeLabel forward to it, and every spawned prefab lives under objectPivot.
/// </summary>
public class Viewer : MonoBehaviour {
	/// <summary>
	/// Backing field for i. Awake fills it unless this is a tutorial viewer; otherwise the getter
	/// fills it lazily by searching.
	/// </summary>
	private static Viewer instance;
    
    public bool showSkeletons;
    public bool showArrows;
    public DataNode activeNode;
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel descriptionHeaderLabel;
    public GameObject[] audioPlaybackButton;
    public GameObject[] audioButtons;
    public UISprite modelBtnSprite;
    public UISprite sceneBtnSprite;
    public GameObject modelBtnSprite_Vert;
    public GameObject sceneBtnSprite_Vert;
    public GameObject[] videoBtnSprite;
    public Transform objectPivot;
    /// <summary>
    /// Cached in Awake. Its setX/setY flags are cleared whenever the user moves the pivot by hand
    /// and set again in ResetZoom.
    /// </summary>
    private PositionByScreen objectPivotPositionByScreen;
    public Transform joystickCreatureBottomLeft;
    public Transform joystickCreatureTopRight;
    public GameObject infoPanels;
    public GameObject camPanel;
    public GameObject bgPanel;
    public GameObject zoomJoystick;
    public GameObject recordButton;
    public GameObject recordButtonEye;
    public GameObject[] zoomToggleObjects;
    public GameObject[] zoomToggleOnObjects;
    /// <summary>
    /// True only while ToggleModelMode last received "BeIt". DragMove then limits rotation to a yaw
    /// range instead of free rotation.
    /// </summary>
    private bool beItActive;
    public GameObject[] labelToggleButtons;
    public UIToggle toggle_BeIt;
    public UIToggle toggle_Model;
    public UIToggle toggle_Skeleton;
    public UIToggle toggle_Skeleton_ModelMode;
    public UIToggle toggle_Skeleton_ModelModeVertical;
    public UISprite camSwapSprite;
    public GameObject[] arrows;
    /// <summary>
    /// Tutorial viewers skip Awake registration, Start and LateUpdate, so they never become the
    /// shared instance and never reposition the pivot.
    /// </summary>
    public bool isTutorialViewer;
    public ViewerDragPinchTutorial dragPinchTutorial;
    public ViewerDragPinchTutorial cameraDragPinchTutorial;
    public TapMeBookMode bookMode;

    [HideInInspector] public UIWidget modelBtnText;
    [HideInInspector] public UIWidget sceneBtnText;
    /// <summary>
    /// Decided when a drag begins: true only if the drag started on the pivot's collider while the
    /// info panels were hidden. It switches DragMove from rotating to moving.
    /// </summary>
    private bool draggingCreature;

    public Camera uiCam;
    public UIRoot uir;
    /// <summary>
    /// Volume of the first child AudioSource found in Awake. The voiceover ducks child sources to a
    /// tenth of this value and restores them to it.
    /// </summary>
    private float startVol;
    private bool modelActive;
    /// <summary>
    /// Chooses which mode SetNodeInternal opens a node in: scene when true, model when false. The
    /// select handlers and OnCloseViewer update it.
    /// </summary>
    private bool startWithPlatter = true;
    private GameObject spawnedObject;
    private GameObject spawnedBeIt;
    private GameObject spawnedSkeleton;
    private GameObject spawnedJoystickCreature;
    public AudioSource nameAudioSource;
    /// <summary>
    /// Guards PlayVideoCo so repeated taps while a video is running start no second coroutine.
    /// </summary>
    private bool isPlaying;
    public GameObject VRTrackingObject;

    /// <summary>
    /// True between EnlargeZoom and ResetZoom. It picks which tutorial a gesture removes and which
    /// creature ToggleModelMode shows.
    /// </summary>
    private bool zoomActive;
    /// <summary>
    /// The mode ResetZoom re-selects at its end: true returns to model, false to scene.
    /// </summary>
    private bool backToModel;
    /// <summary>
    /// Label visibility saved before zoom hides the labels, so ResetZoom can restore it.
    /// </summary>
    private bool labelsOn;

    private string currentToggleMode;


	/// <summary>
	/// Lazy lookup when no instance is registered. Every Viewer object found, including assets, is
	/// logged, and each non-tutorial one overwrites instance in turn, so the last one found wins.
	/// If none is found, the getter returns null.
	/// </summary>
	public static Viewer i {
		get {
            if (instance == null)
            {
                object[] ifound = FindObjectsOfTypeIncludingAssets(typeof(Viewer));
                foreach (object o in ifound)
                {
                    Viewer v = o as Viewer;
                    Debug.Log(v);
                    if (!v.isTutorialViewer) instance = v;
                }
            }
            return instance;
        }
        set { instance = value; }
	}


    /// <summary>
    /// Registration happens here, before any Start, so static calls from other objects' Start can
    /// already find this viewer.
    /// </summary>
    void Awake()
    {
        if (!isTutorialViewer) i = this;

        objectPivotPositionByScreen = objectPivot.GetComponent<PositionByScreen>();
        // Removes the pivot's placeholder child. Destroy only takes effect at the end of the
        // frame, so the next loop still sees that child's AudioSources.
        Destroy(objectPivot.GetChild(0).gameObject);

        // Only the first AudioSource under the pivot is read; the break stops the loop after one.
        foreach (AudioSource asrc in objectPivot.GetComponentsInChildren<AudioSource>())
        {
            startVol = asrc.volume;
            break;
        }

        // Arrow visibility is fixed once from the inspector flag and not changed again here.
        foreach (GameObject go in arrows)
            go.SetActive(showArrows);
    }


    /// <summary>
    /// False both when no viewer exists and when its object or a parent is inactive.
    /// </summary>
    public static bool isActive {
        get { return i != null && i.gameObject.activeInHierarchy; }
    }


	void Update () {
        // Background music is ducked to a quarter while either the fun-fact source on this object
        // or the name source is playing, and returns to full volume otherwise.
        if (AppMusic.i) AppMusic.i.SetVolume(GetComponent<AudioSource>().isPlaying || nameAudioSource.isPlaying ? 0.25f : 1);

        // Debug shortcut: the 1 key leaves zoom mode the same way the close path does.
        if (Input.GetKeyDown(KeyCode.Alpha1)) ResetZoom();

        // Joystick use counts as interaction. It removes the tutorial for the current mode and
        // stops the screen-position component from pulling the pivot back.
        if (Joystick.inUse)
        {
            if (zoomActive && cameraDragPinchTutorial != null) Destroy(cameraDragPinchTutorial.gameObject);
            if (!zoomActive && dragPinchTutorial != null) Destroy(dragPinchTutorial.gameObject);

            objectPivotPositionByScreen.setX = false;
            objectPivotPositionByScreen.setY = false;
        }
    }


    /// <summary>
    /// GetNextNode and GetLastNode may return null. SetNode ignores null, so stepping past either
    /// end leaves the current node in place.
    /// </summary>
    public void NextViewer()
    {
        SetNode(bookMode.GetNextNode(activeNode));
    }


    public void LastViewer()
    {
        SetNode(bookMode.GetLastNode(activeNode));
    }


    public void ToggleCamDirection()
    {
        // Any direction other than front, including the default one, switches to front.
        if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT) StartCoroutine(SwapCameraDirection(CameraDevice.CameraDirection.CAMERA_BACK));
        else StartCoroutine(SwapCameraDirection(CameraDevice.CameraDirection.CAMERA_FRONT));
    }

    /// <summary>
    /// Reopens the camera in the requested direction. The swap sprite is tinted green for front and
    /// white for back before the early exit, so the button state stays right even when no switch is
    /// needed.
    /// </summary>
    IEnumerator SwapCameraDirection(CameraDevice.CameraDirection newDir)
    {
        CameraDevice.CameraDirection currDir = CameraDevice.Instance.GetCameraDirection();
        // The default direction is treated as back. A request for back from the default state
        // therefore does nothing.
        if (currDir == CameraDevice.CameraDirection.CAMERA_DEFAULT)
            currDir = CameraDevice.CameraDirection.CAMERA_BACK; // Default 
        if (newDir == CameraDevice.CameraDirection.CAMERA_FRONT) { camSwapSprite.color = Color.green; }
        else { camSwapSprite.color = Color.white; }
        if (currDir == newDir) yield break;

        ObjectTracker oTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

        // Tracker, then camera, are stopped and the camera deinitialised before reinitialising.
        // The reverse order is used to bring them back, with the tracker restarted last once the
        // camera is running again.
        oTracker.Stop();
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        // Scaled one-second pause between deinit and init. It uses game time, so a time scale of
        // zero would stall it.
        yield return new WaitForSeconds(1);
        CameraDevice.Instance.Init(newDir);
        CameraDevice.Instance.SelectVideoMode(CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
        CameraDevice.Instance.Start();

        oTracker.Start();
    }


    /// <summary>
    /// Lays out the pivot for orientation and panel state each frame. Values are written only when
    /// the target position differs, so a pinch-zoom scale survives until the layout actually
    /// changes. Landscape with panels puts the pivot at x -0.2 and scale 1, portrait with panels at
    /// y 0.175 and scale 1, and no panels centres it at scale 1.25.
    /// </summary>
    void LateUpdate()
    {
        if (isTutorialViewer) return;

        // A square screen falls into the portrait branch.
        if (Screen.width > Screen.height)
        {
            if (infoPanels.activeSelf)
            {
                if (objectPivotPositionByScreen.positionByX != -0.2f || objectPivotPositionByScreen.positionByY != 0)
                {
                    objectPivotPositionByScreen.positionByX = -0.2f;
                    objectPivotPositionByScreen.positionByY = 0;
                    objectPivot.transform.localScale = Vector3.one * 1f;
                }
            }
            else if(objectPivotPositionByScreen.positionByX != 0 || objectPivotPositionByScreen.positionByY != 0)
            {
                objectPivotPositionByScreen.positionByX = 0;
                objectPivotPositionByScreen.positionByY = 0;
                objectPivot.transform.localScale = Vector3.one * 1.25f;
            }
        }
        else
        {
            if (infoPanels.activeSelf)
            {
                if (objectPivotPositionByScreen.positionByX != 0 || objectPivotPositionByScreen.positionByY != 0.175f)
                {
                    objectPivotPositionByScreen.positionByX = 0f;
                    objectPivotPositionByScreen.positionByY = 0.175f;
                    objectPivot.transform.localScale = Vector3.one * 1f;
                }
            }
            else if (objectPivotPositionByScreen.positionByX != 0 || objectPivotPositionByScreen.positionByY != 0)
            {
                objectPivotPositionByScreen.positionByX = 0;
                objectPivotPositionByScreen.positionByY = 0;
                objectPivot.transform.localScale = Vector3.one * 1.25f;
            }
        }

        
    }

    /// <summary>
    /// Caches the text widgets that are the first child of each mode button. The select handlers
    /// recolour these same children directly.
    /// </summary>
    void Start()
    {
        if (isTutorialViewer) return;

        modelBtnText = modelBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
        sceneBtnText = sceneBtnSprite.transform.GetChild(0).gameObject.GetComponent<UIWidget>();
    }


    /// <summary>
    /// Begin and end handlers are registered for the whole enabled period. The move handlers are
    /// added per gesture by the begin handlers.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnDragBegin += HandleFingerGesturesOnDragBegin;
        FingerGestures.OnPinchBegin += HandleFingerGesturesOnPinchBegin;
        // The end handlers unsubscribe the move handlers; they are removed again in OnDisable.
        FingerGestures.OnDragEnd += HandleFingerGesturesOnDragEnd;
        FingerGestures.OnPinchEnd += HandleFingerGesturesOnPinchEnd;

        // A fresh pulse coroutine starts on each enable. Deactivating the object stops the
        // previous ones.
        foreach (GameObject go in audioPlaybackButton)
            StartCoroutine(PulseAudioButton(go));
    }


    /// <summary>
    /// Move handlers are removed here too, in case the object is disabled in the middle of a
    /// gesture. Music returns to full volume because Update no longer runs to manage it.
    /// </summary>
    private void OnDisable()
    {
        FingerGestures.OnDragMove -= OnFingerDragMove;
        FingerGestures.OnPinchMove -= OnPinchMove;
        FingerGestures.OnDragBegin -= HandleFingerGesturesOnDragBegin;
        FingerGestures.OnPinchBegin -= HandleFingerGesturesOnPinchBegin;
        FingerGestures.OnDragEnd -= HandleFingerGesturesOnDragEnd;
        FingerGestures.OnPinchEnd -= HandleFingerGesturesOnPinchEnd;
        if (AppMusic.i) AppMusic.i.SetVolume(1);
    }

    void HandleFingerGesturesOnDragEnd(Vector2 fingerPos)
    {
        FingerGestures.OnDragMove -= OnFingerDragMove;
    }

    void HandleFingerGesturesOnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        FingerGestures.OnPinchMove -= OnPinchMove;
    }

    /// <summary>
    /// Pinch zoom is taken only in the model's half of the screen while panels show. In landscape
    /// both fingers must be left of 60% of the width, for example below 1152 on a 1920-wide screen.
    /// In portrait both must be above 40% of the height. With panels hidden, a pinch is taken
    /// anywhere. A square screen accepts pinches only with panels hidden.
    /// </summary>
    void HandleFingerGesturesOnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (!enabled) return;
        if (!infoPanels.activeSelf || (Screen.width > Screen.height && fingerPos1.x < Screen.width * 0.6f && fingerPos2.x < Screen.width * 0.6f) || (Screen.height > Screen.width && fingerPos1.y > Screen.height * 0.4f && fingerPos2.y > Screen.height * 0.4f)) FingerGestures.OnPinchMove += OnPinchMove;
    }

    void HandleFingerGesturesOnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
        // Same screen-region rule as pinch, tested on the current finger position only.
        if (!infoPanels.activeSelf || (Screen.width > Screen.height && fingerPos.x < Screen.width * 0.6f) || (Screen.height > Screen.width && fingerPos.y > Screen.height * 0.4f))
        {
            FingerGestures.OnDragMove += OnFingerDragMove;
            
            draggingCreature = false;
            RaycastHit hit;
            // A raycast from the start point decides between moving and rotating. Only a hit on
            // the pivot's own collider, with panels hidden, starts a move.
            if (!infoPanels.activeSelf && Physics.Raycast(uiCam.ScreenPointToRay(startPos), out hit) && hit.collider == objectPivot.GetComponent<Collider>())
            { 
                draggingCreature = true;
                objectPivotPositionByScreen.setX = false;
                objectPivotPositionByScreen.setY = false;
            }
        }
    }

    /// <summary>
    /// The first real drag movement removes whichever tutorial belongs to the current mode before
    /// the pivot is moved.
    /// </summary>
    void OnFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (zoomActive && cameraDragPinchTutorial != null) Destroy(cameraDragPinchTutorial.gameObject);
        if (!zoomActive && dragPinchTutorial != null) Destroy(dragPinchTutorial.gameObject);

        DragMove(fingerPos, delta);
    }
    /// <summary>
    /// Public so other code can drive it; overrideDrag forces moving even when the drag did not
    /// start on the pivot.
    /// </summary>
    public void DragMove(Vector2 fingerPos, Vector2 delta, bool overrideDrag=false)
    {
        if (draggingCreature || overrideDrag)
        {
            // Places the pivot under the finger in world space, then pins its local depth to 730
            // so only x and y follow the finger.
            objectPivot.transform.position = uiCam.ScreenToWorldPoint(fingerPos);
            Vector3 newPos = objectPivot.transform.localPosition;
            newPos.z = 730;
            objectPivot.transform.localPosition = newPos;
        }
        else
        {
            if (beItActive)
            {
                // multiply by ratio of the virtual resolution to the screen height then slow down rotation speed
                delta *= uir.activeHeight / (float)Screen.height;
                delta *= 0.25f;

                // eulerAngles.y is in 0 to 360. Adding 360 below 180 maps yaw near zero to 360
                // onward, so the clamp keeps it within 45 degrees of the front. For example, y 10
                // minus 5 becomes 5, then 365, and stays. A y of 200 is not shifted and clamps to
                // 315.
                float currYRot = objectPivot.localRotation.eulerAngles.y;
                currYRot -= delta.x;
                if (currYRot < 180) currYRot += 360;
                currYRot = Mathf.Clamp(currYRot, 315, 405);

                objectPivot.localRotation = Quaternion.Euler(0, currYRot, 0);
            }
            else
            {
                // A drag across the full screen width gives a full turn. For example, 108 px on a
                // 1080-wide screen yaws by -36 degrees. Yaw uses the pivot's own up axis and pitch
                // the world right axis, so tilting does not skew later turns. Vertical drag is
                // also divided by width, so both axes turn at the same rate.
                float xR = -360 * delta.x / Screen.width;
                float yR = 360 * delta.y / Screen.width;

                objectPivot.Rotate(Vector3.up * xR, Space.Self);
                objectPivot.Rotate(Vector3.right * yR, Space.World);
            }
        }   
    }

    void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (zoomActive && cameraDragPinchTutorial != null) Destroy(cameraDragPinchTutorial.gameObject);
        if (!zoomActive && dragPinchTutorial != null) Destroy(dragPinchTutorial.gameObject);
        PinchMove(delta);
    }

    /// <summary>
    /// Each pinch unit changes the scale by 0.001, so a delta of 200 takes scale 1 to 1.2. The
    /// upper limit is 4 in landscape and 2 otherwise, and the lower limit is 0.1 in both.
    /// </summary>
    public void PinchMove(float delta)
    {
        float scale = objectPivot.transform.localScale.x;

        if (Screen.width > Screen.height) scale = Mathf.Clamp(scale + delta * 0.001f, 0.1f, 4);
        else scale = Mathf.Clamp(scale + delta * 0.001f, 0.1f, 2);

        objectPivot.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Toggles the fun-fact voiceover on this object's AudioSource and ducks every AudioSource
    /// under the pivot while it plays.
    /// </summary>
    void OnPlayVoiceover()
    {
        if (GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Stop();
            foreach (AudioSource asrc in objectPivot.GetComponentsInChildren<AudioSource>())
            {
                asrc.volume = startVol;
            }
        }
        else
        {
            GetComponent<AudioSource>().Play();
            // Ducking waits until playback has really started, so a missing clip leaves the
            // creature sounds at full volume.
            if (GetComponent<AudioSource>().isPlaying)
            {
                foreach (AudioSource asrc in objectPivot.GetComponentsInChildren<AudioSource>())
                {
                    asrc.volume = startVol * 0.1f;
                }
            }
        }       
    }
    // Each button's scale before its first pulse, so a pulse cut off by a disable is not the next base.
    private Dictionary<GameObject, float> pulseStartScales = new Dictionary<GameObject, float>();
    /// <summary>
    /// Pulses one audio button for as long as it is enabled. The sine phase starts at 0, peaks at 1
    /// after one second and repeats every two seconds. The scale grows by up to 0.2 with a green
    /// tint while the voiceover plays, and by up to 0.05 in white when idle.
    /// </summary>
    IEnumerator PulseAudioButton(GameObject go)
    {
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite == null) sprite = go.GetComponentInChildren<UISprite>();
        // Real time is used, so the pulse keeps running when the time scale is zero.
        float start = Time.realtimeSinceStartup;
        float pi = Mathf.PI;
        if (!pulseStartScales.ContainsKey(go)) pulseStartScales.Add(go, go.transform.localScale.x);
        float startScale = pulseStartScales[go];
        while (true)
        {
            if (GetComponent<AudioSource>().isPlaying)
            {
                sprite.color = Color.green * 0.2f + Color.white * 0.8f;
                while (GetComponent<AudioSource>().isPlaying)
                {
                    float val = Mathf.Sin((Time.realtimeSinceStartup - start) * pi + pi * 3f / 2f) * 0.5f + 0.5f;
                    go.transform.localScale = Vector3.one * (startScale + val * 0.2f);
                    yield return null;
                }
            }
            else
            {
                sprite.color = Color.white;
                float val = Mathf.Sin((Time.realtimeSinceStartup - start) * pi + pi * 3f / 2f) * 0.5f + 0.5f;
                go.transform.localScale = Vector3.one * (startScale + val * 0.05f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Hides the viewer and resets its state, so the next node opens in scene mode with no label
    /// selected and an empty description.
    /// </summary>
    void OnCloseViewer()
    {
        // From here on this object is inactive, which is why the camera coroutine below runs on
        // another object.
        gameObject.SetActive(false);
        startWithPlatter = true;

        // Clears every label toggle under the pivot, including those on the soon-replaced
        // creature.
        foreach (UIToggle toggle in objectPivot.GetComponentsInChildren<UIToggle>()) toggle.value = false;

        descriptionLabel.text = descriptionHeaderLabel.text = string.Empty;
        LabelToggle.ToggleLabels(true);

        // --- Fix when you tap into a viewer while it's on back camera, the back to
        // the top level can show it still in back camera mode, which prevents
        // the viewer from working
        ARCameraController arController = FindObjectOfType<ARCameraController>();
        // An inactive object cannot start coroutines, so the camera controller hosts the swap.
        if (arController != null)
            arController.StartCoroutine(SwapCameraDirection(CameraDevice.CameraDirection.CAMERA_BACK));
    }

    void OnTakePicture()
	{
        SocialPictureSharing.instance.CaptureScreenshotShowPrompt();
    }
    
    /// <summary>
    /// Enters model mode: it recolours the buttons, shows the skeleton toggles only when the node
    /// has a skeleton, and respawns the toy prefab.
    /// </summary>
    void OnSelectModel()
    {
        startWithPlatter = false;

        modelActive = true;

        // --- The label toggle buttons are on the creature, hence both have to be
        // activated now since we swap in and out the 2 creatures depending on selection
        foreach (GameObject go in labelToggleButtons)
            go.SetActive(true);
        //----------

        modelBtnSprite.color = Color.white;
        modelBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = new Color(1, 0.5f, 0);

        sceneBtnSprite.color = new Color(0.5f, 0.5f, 0.5f);
        sceneBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = Color.white;

        if (toggle_Skeleton_ModelMode != null)
        {

            if (showSkeletons)
            {
                toggle_Skeleton_ModelMode.value = false;
                toggle_Skeleton_ModelModeVertical.value = false;
                toggle_Skeleton_ModelMode.gameObject.SetActive(activeNode.hasSkeleton);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(activeNode.hasSkeleton);
            }
            else
            {
                toggle_Skeleton_ModelMode.gameObject.SetActive(false);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
            }
        }
        // SpawnObject resets the pivot's rotation and scale.
        SpawnObject(activeNode.title + " - Viewer - Toy");
    }

	void OnSelectScene()
	{
        startWithPlatter = true;

        modelActive = false;

        // --- The label toggle buttons are on the creature, hence both have to be
        // activated now since we swap in and out the 2 creatures depending on selection
        foreach (GameObject go in labelToggleButtons)
            go.SetActive(false);
        //----------

        modelBtnSprite.color = new Color(0.5f, 0.5f, 0.5f);
        modelBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = Color.white;

		sceneBtnSprite.color = Color.white;
        sceneBtnSprite.transform.GetChild(0).GetComponent<UIWidget>().color = new Color(1, 0.5f, 0);


        // The platter is tilted only after spawning, because SpawnObject resets the pivot rotation
        // to identity. Swapping these two steps would lose the tilt.
        SpawnObject(activeNode.title + " - Viewer - Platter");
        objectPivot.transform.localRotation = Quaternion.Euler(-15, 0, 0);

        if (toggle_Skeleton_ModelMode != null)
        {
            toggle_Skeleton_ModelMode.value = false;
            toggle_Skeleton_ModelModeVertical.value = false;
            toggle_Skeleton_ModelMode.gameObject.SetActive(false);
            toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces all pivot content for activeNode. The old children are destroyed and unused assets
    /// unloaded. The creature is loaded from the given path, and the BeIt, optional skeleton and
    /// joystick prefabs are loaded by node title. Only the creature stays active, and
    /// ToggleModelMode or ToggleSkeleton show the others later.
    /// </summary>
    void SpawnObject(string go)
    {
        try { Destroy(spawnedBeIt); }
        catch (Exception e) { Debug.Log("no be it to destroy\n\n" + e); }
        try { Destroy(spawnedObject); }
        catch (Exception e) { Debug.Log("no object to destroy\n\n" + e); }
        try { Destroy(spawnedJoystickCreature); }
        catch (Exception e) { Debug.Log("no object to destroy\n\n" + e); }
        if (showSkeletons)
        {
            try { Destroy(spawnedSkeleton); }
            catch (Exception e) { Debug.Log("no skeleton to destroy\n\n" + e); }
        }


        // Unloading and collecting right after the destroys frees the previous node's assets
        // before the new ones load.
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // Pivot rotation and scale go back to neutral so the new prefabs start from their own
        // stored transforms.
        objectPivot.transform.rotation = Quaternion.identity;
        objectPivot.transform.localScale = Vector3.one;

        // --- Creature
        GameObject loadedObj = Resources.Load(go, typeof(GameObject)) as GameObject;
        spawnedObject = SpawnChild(loadedObj);
        //---------

        // --- Be it object
        loadedObj = Resources.Load("_Viewer_BeIt/" + activeNode.title + " - Viewer - Toy", typeof(GameObject)) as GameObject;
        // The BeIt prefab always uses the toy name, in both scene and model mode.
        spawnedBeIt = SpawnChild(loadedObj);
        spawnedBeIt.SetActive(false);
        //---------

        // --- Skeleton
        if (activeNode.hasSkeleton && showSkeletons)
        {
            // A skeleton is loaded only when the node has one and skeletons are enabled. Otherwise
            // spawnedSkeleton keeps whatever it held before.
            Debug.Log("_Viewer_Skeleton/" + activeNode.title);
            loadedObj = Resources.Load("_Viewer_Skeleton/" + activeNode.title, typeof(GameObject)) as GameObject;
            spawnedSkeleton = SpawnChild(loadedObj);
            spawnedSkeleton.SetActive(false);
        }
        //---------

        // --- Joystick creature
        loadedObj = Resources.Load("_Viewer_Joystick/" + activeNode.title, typeof(GameObject)) as GameObject;
        spawnedJoystickCreature = SpawnChild(loadedObj);
        // The joystick creature gets this viewer before being hidden, so it is ready when zoom
        // mode activates it.
        spawnedJoystickCreature.GetComponent<ViewerJoystickCreature>().ActivateJoystickCreature(this);
        spawnedJoystickCreature.SetActive(false);
        //---------

        // --- Facts and audio playback buttons
        descriptionHeaderLabel.text = LanguageDictionary.GetText("FunFact");
        // Each spawn resets the description to the node's fun fact. Playback buttons show only
        // when voiceovers exist for the current language.
        SetDescriptionText(LanguageDictionary.GetText(activeNode.funFactKey));
        foreach (GameObject btn in audioPlaybackButton)
            btn.SetActive(LanguageDictionary.currentLanguage == "English" || LanguageDictionary.LoadAlternateLanguageVO);
        //---------
    }

    /// <summary>
    /// Instantiates a prefab under the pivot. Setting the parent keeps the world transform, so the
    /// prefab's local rotation, position and scale are copied back to place the child as authored
    /// relative to the pivot.
    /// </summary>
    GameObject SpawnChild(GameObject loadedObj)
    {
        GameObject spawnedObj = Instantiate(loadedObj);
        spawnedObj.transform.parent = objectPivot;
        spawnedObj.transform.localRotation = loadedObj.transform.localRotation;
        spawnedObj.transform.localPosition = loadedObj.transform.localPosition;
        spawnedObj.transform.localScale = loadedObj.transform.localScale;

        spawnedObj.SetLayerRecursively(9);

        return spawnedObj;
    }


    void OnSelectTitle()
    {
        if (LanguageDictionary.currentLanguage == "English" || LanguageDictionary.LoadAlternateLanguageVO)
        {
            // Stop before Play restarts the name from the beginning on repeated taps.
            nameAudioSource.Stop();
            nameAudioSource.Play();
        }
    }


    /// <summary>
    /// Greys out every video button, then starts playback unless a video is already running.
    /// </summary>
    void OnSelectVideo()
    {
        foreach (GameObject go in videoBtnSprite)
        {
            go.GetComponent<UIWidget>().color = new Color(0.5f, 0.5f, 0.5f);
        }

        if (!isPlaying)
            StartCoroutine(PlayVideoCo());
    }

    /// <summary>
    /// Plays the node's video full screen in landscape, then restores rotation. The first yield
    /// lets the button state show before work begins.
    /// </summary>
    IEnumerator PlayVideoCo()
    {
        isPlaying = true;
        yield return null;

        if (activeNode.videoName != string.Empty)
        {
            // A bare name becomes "Video/<name>.m4v". The rewrite is stored on the node, so later
            // plays skip it.
            if (!activeNode.videoName.Contains("Video"))
                activeNode.videoName = "Video/" + activeNode.videoName + ".m4v";

            // A streaming assets path containing ":/" is a URL rather than a file path. The video
            // is first copied out to persistent storage and the node's name repointed there.
            if (Application.streamingAssetsPath.Contains(":/"))
                yield return StartCoroutine(CopyVideoCo());

            
            // The current orientation is saved, landscape is forced, and two frames pass so the
            // switch applies before the movie starts.
            ScreenOrientation auto = Screen.orientation;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            yield return null;
            yield return null;

            Handheld.PlayFullScreenMovie(activeNode.videoName, Color.black, FullScreenMovieControlMode.CancelOnInput);

            yield return null;
            yield return null;

            Screen.orientation = auto;
            yield return null;
            yield return null;

            // All four autorotate directions are allowed and auto-rotation turned back on,
            // whatever orientation was saved before.
            Screen.autorotateToPortrait = true;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        isPlaying = false;
    }
    /// <summary>
    /// Copies the video from streaming assets into persistentDataPath under the same relative path.
    /// </summary>
    IEnumerator CopyVideoCo()
    {
        string oldPath = activeNode.videoName;
        string newPath = Path.Combine(Application.persistentDataPath, oldPath);

        // An already copied file is not fetched again.
        if (File.Exists(newPath)) yield break;

        
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Video/"))
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Video/");
        string existPath = Path.Combine(Application.streamingAssetsPath, oldPath);

        WWW www = new WWW(existPath);

        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            // Reading the source is abandoned after five real seconds. The node then keeps its old
            // video path.
            if (Time.realtimeSinceStartup - startTime > 5)
            {
                Debug.Log("timed out");
                yield break;
            }
            yield return null;
        }
        // The node is repointed only after a completed read, just before the bytes are written.
        activeNode.videoName = newPath;
        File.WriteAllBytes(newPath, www.bytes);
    }

    /// <summary>
    /// Enters zoom mode. The panels give way to the camera panel, the joystick creature and the
    /// record button. The label state is saved and the labels hidden, and the VR tracking object
    /// turns on without fog.
    /// </summary>
    void EnlargeZoom()
    {
        zoomActive = true;
        if (cameraDragPinchTutorial != null) cameraDragPinchTutorial.gameObject.SetActive(true);
        if (dragPinchTutorial != null) dragPinchTutorial.gameObject.SetActive(false);

        // Remembers the mode shown before zooming so ResetZoom can return to it.
        backToModel = modelActive;

        // zoomActive is already true here, so ToggleModelMode shows the joystick creature instead
        // of the regular model.
        ToggleModelMode("Model");
        // The record button appears only if Everyplay reports it can record; its eye indicator
        // starts hidden.
        recordButton.SetActive(Everyplay.IsReadyForRecording());
        recordButtonEye.SetActive(false);
        infoPanels.SetActive(false);
        bgPanel.SetActive(false);
        camPanel.SetActive(true);

        foreach(GameObject go in zoomToggleObjects)
            go.SetActive(false);

        foreach (GameObject go in labelToggleButtons)
            go.SetActive(false);

        // BeIt and Model toggles are reset to their start state and shown only during zoom.
        toggle_BeIt.value = toggle_BeIt.startsActive;
        toggle_Model.value = toggle_Model.startsActive;
        toggle_BeIt.gameObject.SetActive(true);
        toggle_Model.gameObject.SetActive(true);

        if (showSkeletons)
        {
            toggle_Skeleton.value = toggle_Skeleton.startsActive;
            toggle_Skeleton.gameObject.SetActive(activeNode.hasSkeleton);

            if (toggle_Skeleton_ModelMode != null)
            {
                toggle_Skeleton_ModelMode.value = false;
                toggle_Skeleton_ModelModeVertical.value = false;

                toggle_Skeleton_ModelMode.gameObject.SetActive(false);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
            }
        }
        else
        {
            toggle_Skeleton.gameObject.SetActive(false);
            if (toggle_Skeleton_ModelMode != null)
            {
                toggle_Skeleton_ModelMode.gameObject.SetActive(false);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
            }
        }

        // The current label visibility is captured before hiding, and ResetZoom restores it.
        labelsOn = LabelToggle.isShowing;
        LabelToggle.ToggleLabels(false);

        if (VRTrackingObject != null)
        {
            VRTrackingObject.SetActive(true);
            RenderSettings.fog = false;
        }
    }

    /// <summary>
    /// Leaves zoom mode and returns the pivot to the panel layout. It ends by re-selecting the
    /// remembered mode, which respawns the node's content. It is also called on every node change
    /// while not zoomed, where it keeps the mode just chosen.
    /// </summary>
    void ResetZoom()
    {
        // Unzoomed, the mode to return to is the one shown now.
        if (!zoomActive) backToModel = modelActive;
        // Cleared before ToggleModelMode runs below, so that call shows the regular model rather
        // than the joystick creature.
        zoomActive = false;
        // Drops a drag that is still running, so it no longer moves the pivot after the reset.
        FingerGestures.OnDragMove -= OnFingerDragMove;
        draggingCreature = false;

        infoPanels.SetActive(true);
        bgPanel.SetActive(true);
        camPanel.SetActive(false);

        // Zoom mode may have switched to the front camera, so the back camera is restored.
        StartCoroutine(SwapCameraDirection(CameraDevice.CameraDirection.CAMERA_BACK));

        foreach (GameObject go in zoomToggleObjects)
            go.SetActive(true);

        foreach (GameObject go in labelToggleButtons)
            go.SetActive(modelActive);

        // The screen-position component takes control of the pivot again, starting from the local
        // origin.
        objectPivotPositionByScreen.setX = true;
        objectPivotPositionByScreen.setY = true;
        objectPivot.localPosition = Vector3.zero;

        toggle_BeIt.value = toggle_BeIt.startsActive;
        toggle_Model.value = toggle_Model.startsActive;
        toggle_BeIt.gameObject.SetActive(false);
        toggle_Model.gameObject.SetActive(false);
        recordButton.SetActive(false);

        if (showSkeletons && modelActive)
        {
            toggle_Skeleton.value = toggle_Skeleton.startsActive;
            toggle_Skeleton.gameObject.SetActive(false);

            if (toggle_Skeleton_ModelMode != null)
            {
                toggle_Skeleton_ModelMode.value = false;
                toggle_Skeleton_ModelModeVertical.value = false;
                toggle_Skeleton_ModelMode.gameObject.SetActive(activeNode.hasSkeleton);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(activeNode.hasSkeleton);
            }
        }
        else
        {
            toggle_Skeleton.gameObject.SetActive(false);
            if (toggle_Skeleton_ModelMode != null)
            {
                toggle_Skeleton_ModelMode.gameObject.SetActive(false);
                toggle_Skeleton_ModelModeVertical.gameObject.SetActive(false);
            }
        }

        Debug.Log("ResetZoom");
        // Called for the side effects on the pivot and creatures. The final re-select below sets
        // up the content again.
        ToggleModelMode("Model");
        LabelToggle.ToggleLabels(labelsOn);

        if (VRTrackingObject != null)
        {
            VRTrackingObject.SetActive(false);
            RenderSettings.fog = true;
        }

        if (cameraDragPinchTutorial != null) cameraDragPinchTutorial.gameObject.SetActive(false);
        if (dragPinchTutorial != null) dragPinchTutorial.gameObject.SetActive(true);
        // Re-selecting calls SpawnObject, so the pivot content is rebuilt from Resources each time
        // zoom is reset.
        if (backToModel) OnSelectModel();
        else OnSelectScene();
    }

    /// <summary>
    /// Handler for any skeleton toggle. It mirrors the firing toggle's value onto both model-mode
    /// toggles and swaps the creature for the skeleton.
    /// </summary>
    public void ToggleSkeleton()
    {
        if (!showSkeletons) return;

        // UIToggle.current is the toggle whose change fired this handler.
        UIToggle t = UIToggle.current;

        if (toggle_Skeleton_ModelMode != t)
            toggle_Skeleton_ModelMode.value = t.value;
        if (toggle_Skeleton_ModelModeVertical != t)
            toggle_Skeleton_ModelModeVertical.value = t.value;

        // The creature is hidden while the skeleton shows, and label buttons return only when the
        // skeleton is off in model mode.
        spawnedObject.SetActive(!t.value);
        if (spawnedSkeleton != null && showSkeletons) spawnedSkeleton.SetActive(t.value);

        foreach (GameObject go in labelToggleButtons)
            go.SetActive(!t.value && modelActive);
    }

    /// <summary>
    /// Mode buttons are named "Toggle_&lt;mode&gt;", so "Toggle_BeIt" yields "BeIt" for
    /// ToggleModelMode.
    /// </summary>
    public void ToggleBeIt()
    {
        Debug.Log("ToggleBeIt");
        ToggleModelMode(UIButton.current.name.Replace("Toggle_", string.Empty));
    }

    /// <summary>
    /// Shows exactly one pivot child for the given mode and resets the pivot transform. "Model"
    /// shows the regular creature when not zoomed and the joystick creature with its joystick when
    /// zoomed. "BeIt" shows the BeIt object and its extra controls, and "Skeleton" shows the
    /// skeleton if one was spawned.
    /// </summary>
    private void ToggleModelMode(string _modelMode)
    {

		Debug.Log("Mode mode: " + _modelMode);

        currentToggleMode = _modelMode;

        // Any mode other than "BeIt" leaves DragMove in free rotation.
        beItActive = _modelMode == "BeIt";

        objectPivot.rotation = Quaternion.identity;
        objectPivot.localPosition = Vector3.zero;
        objectPivot.localScale = Vector3.one;

        spawnedBeIt.SetActive(_modelMode == "BeIt");
		if (spawnedObject != null)
			spawnedObject.SetActive(_modelMode == "Model" && !zoomActive);
        spawnedJoystickCreature.SetActive(_modelMode == "Model" && zoomActive);
        zoomJoystick.SetActive(spawnedJoystickCreature.activeSelf);

        // The joystick creature is viewed from a fixed angle: tilted 30 degrees and turned to face
        // the camera.
        if (spawnedJoystickCreature.activeSelf)
            objectPivot.localRotation = Quaternion.Euler(30, 180, 0);
        else
            objectPivot.localRotation = Quaternion.identity;

		if (showSkeletons && spawnedSkeleton != null)
			spawnedSkeleton.SetActive(_modelMode == "Skeleton");

        foreach (GameObject go in zoomToggleOnObjects)
            go.SetActive(beItActive);
    }


    /// <summary>
    /// Static entry for changing the shown node; a null node is ignored.
    /// </summary>
    public static void SetNode(DataNode dn)
    {
        if (dn == null) return;
        // --- This function is called by data nodes while parsing,
        // so the current Viewer is looked up via the i getter.
        i.SetNodeInternal(dn);
        // ---
    }
    /// <summary>
    /// Loads a node into the viewer. It activates the viewer if needed, sets name and fact audio
    /// and text, and opens scene or model mode according to startWithPlatter. It ends with
    /// ResetZoom, so changing node always leaves zoom mode.
    /// </summary>
    void SetNodeInternal(DataNode dn)
    {
        foreach (GameObject go in audioButtons)
            go.SetActive(LanguageDictionary.currentLanguage == "English" || LanguageDictionary.LoadAlternateLanguageVO);

        // Activating here runs OnEnable, so the gesture handlers and button pulses start with the
        // first node.
        if (!gameObject.activeSelf)
        {
            // hide these when the page is entered from a button
            LabelToggle.ToggleLabels(true);
            gameObject.SetActive(true);
        }

        labelsOn = LabelToggle.isShowing;

        if (LanguageDictionary.currentLanguage == "English" || LanguageDictionary.LoadAlternateLanguageVO)
        {
            // spatialBlend 0 plays the name fully 2D, so it is heard the same wherever the viewer
            // sits.
            nameAudioSource.clip = dn.nameAudio;
            nameAudioSource.spatialBlend = 0;
            OnSelectTitle();
        }

        activeNode = dn;
        nameLabel.text = LanguageDictionary.GetText(dn.title);
        SetDescriptionText(LanguageDictionary.GetText(dn.funFactKey));
        GetComponent<AudioSource>().clip = dn.audioFunFact;
        GetComponent<AudioSource>().spatialBlend = 0;
        // Any fun-fact voiceover from the previous node is stopped. The new one plays only on
        // request.
        GetComponent<AudioSource>().Stop();

        if (showSkeletons)
            toggle_Skeleton.gameObject.SetActive(activeNode.hasSkeleton);
        if (startWithPlatter)
            OnSelectScene();
        else OnSelectModel();

        // ResetZoom re-selects the mode again. Because modelActive was just set by the select call
        // above, the same mode is kept.
        ResetZoom();
    }


    /// <summary>
    /// Static entry used when a label on the creature is tapped.
    /// </summary>
    public static void SetNodeLabel(LabelNode ln)
    {
        i.SetNodeLabelInternal(ln);
    }
    void SetNodeLabelInternal(LabelNode ln)
    {
        // A label from another node first switches to that node, which respawns the pivot content.
        if (activeNode != ln.parentNode) SetNode(ln.parentNode);
        // The label text is read from the first UILabel under the label node, including inactive
        // children.
        UILabel nodeLabel = ln.gameObject.GetComponentsInChildren<UILabel>(true)[0];
        string nodeLabelText = nodeLabel.text;

        // A header that already shows this label means the same label was tapped again. The
        // description then reverts to the node's fun fact, and its audio buttons return.
        if (descriptionHeaderLabel.text == nodeLabelText)
        {
            SetDescriptionText(LanguageDictionary.GetText(activeNode.funFactKey));
            foreach (GameObject go in audioPlaybackButton)
                go.SetActive(LanguageDictionary.currentLanguage == "English" || LanguageDictionary.LoadAlternateLanguageVO);
            descriptionHeaderLabel.text = LanguageDictionary.GetText("FunFact");
            // Toggles with other names are cleared. A toggle with this label's name ends true only
            // if it sits on the label's own object.
            foreach (UIToggle toggle in objectPivot.GetComponentsInChildren<UIToggle>())
            {
                if (toggle.name == ln.name)
                    toggle.value = ln.gameObject == toggle.gameObject;
                else toggle.value = false;
            }
        }
        else
        {
            // Selecting a label shows its info text and hides and stops the fun-fact audio, which
            // belongs only to the fun-fact text.
            SetDescriptionText(LanguageDictionary.GetText(ln.infoKey));
            foreach (GameObject go in audioPlaybackButton)
                go.SetActive(false);
            descriptionHeaderLabel.text = nodeLabelText;
            if (GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Stop();
            // Toggles with other names are cleared. A toggle with this label's name ends true only
            // if it is not on the label's own object.
            foreach (UIToggle toggle in objectPivot.GetComponentsInChildren<UIToggle>())
            {
                if (toggle.name == ln.name)
                    toggle.value = ln.gameObject != toggle.gameObject;
                else toggle.value = false;
            }
        }
    }
    /// <summary>
    /// Runs as a coroutine so the scroll view can be reset again one frame after the text changes.
    /// </summary>
    void SetDescriptionText(string newText) {
        StartCoroutine(SetDescText(newText));
    }
    IEnumerator SetDescText(string _newText) {
        UIPanel parentPanel = descriptionLabel.transform.parent.GetComponent<UIPanel>();
        UIScrollView dragPanel = parentPanel.GetComponent<UIScrollView>();
        BoxCollider bc = descriptionLabel.GetComponent<BoxCollider>();
        descriptionLabel.text = _newText;
        // The collider is sized to the label, and its centre is offset half a width right and half
        // a height down. A 400 by 120 label gets a centre of (200, -60).
        bc.size = new Vector3(descriptionLabel.width, descriptionLabel.height, 0f);
        bc.center = new Vector3(descriptionLabel.width / 2, -descriptionLabel.height / 2, 0f);
        // The scroll view is reset now and again after a frame, once the new text has had a frame
        // to update the content.
        dragPanel.ResetPosition();
        yield return null;
        dragPanel.ResetPosition();
    }

    

    /// <summary>
    /// One button starts recording through the coroutine or stops a recording in progress.
    /// </summary>
    public void RecordGameplay()
    {
        if (!Everyplay.IsRecording())StartCoroutine(StartRecording());
        else Everyplay.StopRecording();
    }

    /// <summary>
    /// Records only while zoomed. Leaving zoom ends the wait and stops the recording here. After
    /// another frame the Everyplay sharing dialog opens, whether the user or the zoom exit stopped
    /// it.
    /// </summary>
    IEnumerator StartRecording()
    {
        recordButtonEye.SetActive(true);
        Everyplay.StartRecording();
        yield return null;
        while (Everyplay.IsRecording() && zoomActive) yield return null;
        recordButtonEye.SetActive(false);
        // When zoom is still active, the loop ended because recording already stopped, so no
        // second stop is issued.
        if (!zoomActive) Everyplay.StopRecording();
        yield return null;
        Everyplay.ShowSharingModal();
    }

    string VideoName()
    {
        // The counter starts at 1 and goes up each time it is read, giving names like
        // DorviviaSeaLife_0001.
        int postSetting = PlayerPrefs.GetInt("JoystickVids", 1);
        // The counter is saved straight away, so numbers keep increasing across restarts. The
        // "0000" format pads to four digits, so 12 gives "0012", and values above 9999 simply
        // print more digits.
        PlayerPrefs.SetInt("JoystickVids", postSetting + 1);
        PlayerPrefs.Save();
        return "DorviviaSeaLife_" + postSetting.ToString("0000");
    }
}
