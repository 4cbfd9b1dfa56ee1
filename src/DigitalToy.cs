/*
 * Ties a Vuforia image target to a toy model: tracking found and lost show, hide and reset the
 * model and keep the static activeToys list current. Toys can be hidden or revealed through a cull
 * chamber, either animated by the HideChild and ShowChild coroutines or set instantly by SetHidden
 * and SetShown. Update records each visible toy's angle from the camera's view direction, so
 * NearestToyToCenter can pick the most centred one. PlayAnimation is static and always acts on
 * DigitalToyUI.FocusedToy rather than on an instance. Awake must find the children "Child",
 * "CullChamber" (with "innerLid" and "innerFloor") and "TapMe" before any tracking callback
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class DigitalToy : MonoBehaviour, ITrackableEventHandler
{
    static string currentAnimation = string.Empty;

    public string runAnimName = "run";
    public string attackAnimName = "attack_2";

    public string name = string.Empty;

    /// <summary>
    /// Durations in seconds of the three phases of HideChild and ShowChild; together they take 1.5
    /// s, the same value timeToWait returns.
    /// </summary>
    public const float timeToShrink = .5f;
    public const float timeToDrop = .5f;
    public const float timeToClose = .5f;

    /// <summary>
    /// Gathered once in Awake, inactive children included, so the loops check for null in case an
    /// entry has since been destroyed.
    /// </summary>
    private Renderer[] rends;


    /// <summary>
    /// Captured in Awake and restored when tracking is lost, so scaling applied while tracked does
    /// not carry over.
    /// </summary>
    Vector3 defaultToyScale = Vector3.one;

    public enum PagePosition { TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public PagePosition pagePosition;

    public static float timeToWait { get { return 1.5f; } }
    /// <summary>
    /// Returns the listed toy with the smallest mAngle, or null if none are tracked; ties keep the
    /// earlier entry, so angles 12, 5, 5 give the second toy.
    /// </summary>
    public static DigitalToy NearestToyToCenter()
    {
        if (activeToys == null) { return null; }
        if (activeToys.Count == 0) { return null; }
        if (activeToys.Count == 1) { return activeToys[0]; }
        DigitalToy nearest = activeToys[0];
        for (int i = 1; i < activeToys.Count; i++)
        {
            if (activeToys[i].mAngle < nearest.mAngle) { nearest = activeToys[i]; }
        }
        return nearest;
    }

    /// <summary>
    /// Names other than the four cases do nothing; "idle" always plays "idle_1", while "attack" and
    /// "run" use the focused toy's configurable clip names.
    /// </summary>
    public static void PlayAnimation(string animationName)
    {
        if (DigitalToyUI.FocusedToy == null) { Debug.LogWarning("Null focus toy");  return; }
        switch (animationName)
        {
            case "attack":
                NGUITools.PlaySound(DigitalToyUI.FocusedToy.attackSound);
                DigitalToyUI.FocusedToy.mAnim.Play(DigitalToyUI.FocusedToy.attackAnimName);
                break;
            case "roar":
                DigitalToyUI.FocusedToy.mAnim.Play("roar");
                NGUITools.PlaySound(DigitalToyUI.FocusedToy.roarSound);
                break;
            case "idle":
                DigitalToyUI.FocusedToy.mAnim.Play("idle_1");
                break;
            case "run":
                DigitalToyUI.FocusedToy.mAnim.Play(DigitalToyUI.FocusedToy.runAnimName);
                break;
        }
    }

    public AudioClip roarSound;

    public AudioClip attackSound;

    public GameObject mChild;
    private GameObject mToy;

    [HideInInspector]
    public Transform cullChamber;
    private Transform cullChamberLid;
    private Transform cullChamberFloor;

    private Animation mAnim;

    // Can be seen on screen
    [HideInInspector]
    public bool isActive;

    private bool isHidingToy;
    /// <summary>
    /// Angle in degrees, from 0 to 180, between the camera's forward vector and the direction to
    /// this toy; updated only while isActive.
    /// </summary>
    private float mAngle;

    /// <summary>
    /// Created on the first tracking found, so it stays null until then; isTracking and
    /// NearestToyToCenter both handle that.
    /// </summary>
    public static List<DigitalToy> activeToys;
    public static bool isTracking { get { return (activeToys == null) ? false : activeToys.Count > 0; } }

    GameObject myTapMe;
    GameObject hideChild;

    public GameObject fmGround;

    /// <summary>
    /// Each Find result is dereferenced at once, so a child missing from the hierarchy makes Awake
    /// throw.
    /// </summary>
    void Awake()
    {
        rends = GetComponentsInChildren<Renderer>(true);
        mChild = transform.Find("Child").gameObject;
        mAnim = mChild.GetComponentInChildren<Animation>();
        mToy = mAnim.gameObject;
        defaultToyScale = mToy.transform.localScale;


        cullChamber = transform.Find("CullChamber");
        cullChamberLid = cullChamber.Find("innerLid");
        cullChamberFloor = cullChamber.Find("innerFloor");

        // The floor is only a carrier, so its own mesh is hidden, and showing the toy leaves it so.
        cullChamberFloor.GetComponent<Renderer>().enabled = false;
        // Reparenting the model onto the floor lets lowering the floor carry the toy down into the
        // chamber.
        mChild.transform.parent = cullChamberFloor;

        myTapMe = transform.Find("TapMe").gameObject;
    }

    void Start()
    {
        hideChild = gameObject.transform.Find("CullChamber").gameObject;
        if(DataNode.isTracking == 2)
        {
        }
        // From here on Vuforia reports status changes through OnTrackableStateChanged.
        GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);
    }

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Only these three statuses count as found; any other status is handled as lost.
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

    /// <summary>
    /// Runs three phases one after another: shrink the model to half size, lower the floor by one
    /// unit, then widen the lid from 0 to 1 along x. Time comes from realtimeSinceStartup, so
    /// Time.timeScale does not affect it. Because elapsed is updated after each Lerp, the loop
    /// exits before applying 1, so phases two and three snap to their end values. For example,
    /// starting at scale 3, after 0.25 s elapsed is 0.5 and the scale is 1.75.
    /// </summary>
    public IEnumerator HideChild()
    {
        float startTime = Time.realtimeSinceStartup;
        float elapsed = 0.0f;

        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        // Only the x component is read, so a non-uniform scale becomes uniform.
        float startScale = mChild.transform.localScale.x;
        while(elapsed < 1)
        {
            mChild.transform.localScale = Vector3.Lerp(Vector3.one * startScale, Vector3.one * .5f, elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / timeToShrink;
            yield return null;
        }

        
        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        while(elapsed < 1)
        {
            cullChamberFloor.transform.localPosition = Vector3.Lerp(Vector3.zero, -Vector3.up, elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / (timeToDrop);
            yield return null;
        }
        cullChamberFloor.transform.localPosition = -Vector3.up;


        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        while (elapsed < 1)
        {
            cullChamberLid.transform.localScale = Vector3.one.WithX(elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / (timeToClose);
            yield return null;
        }
        cullChamberLid.transform.localScale = Vector3.one;


        // Renderers are turned off only once the lid is shut, so the closing animation stays
        // visible.
        foreach (Renderer r in rends)
        {
            if (r != null)
            {
                r.enabled = false;
            }
        }
    }


    /// <summary>
    /// Reverses HideChild: renderers come on first so the lid and floor can be seen moving, then
    /// the lid opens, the floor rises and the model grows from 0.5 to 3 if isFocus or to 1
    /// otherwise.
    /// </summary>
    public IEnumerator ShowChild(bool isFocus = false)
    {
        foreach (Renderer r in rends)
        {
            // Skips the floor, so its mesh stays hidden as set in Awake.
            if (r != null && r.transform != cullChamberFloor)
            {
                r.enabled = true;
            }
        }
        float startTime = Time.realtimeSinceStartup;
        float elapsed = 0.0f;

        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        while(elapsed < 1)
        {
            cullChamberLid.transform.localScale = Vector3.one.WithX(1-elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / (timeToClose);
            yield return null;
        }
        cullChamberLid.transform.localScale = Vector3.zero;


        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        while (elapsed < 1)
        {
            cullChamberFloor.transform.localPosition = Vector3.Lerp(-Vector3.up, Vector3.zero, elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / (timeToDrop);
            yield return null;
        }
        cullChamberFloor.transform.localPosition = Vector3.zero;


        startTime = Time.realtimeSinceStartup;
        elapsed = 0.0f;
        while (elapsed < 1)
        {
            mChild.transform.localScale = Vector3.Lerp(Vector3.one * .5f, (Vector3.one* ((isFocus)?3:1)), elapsed);
            elapsed = (Time.realtimeSinceStartup - startTime) / timeToShrink;
            yield return null;
        }
        
        
    }

    /// <summary>
    /// Instant end state of ShowChild for the lid, floor and renderers; it does not change the
    /// model's scale.
    /// </summary>
    public void SetShown()
    {
        cullChamberLid.transform.localScale = Vector3.zero;
        cullChamberFloor.transform.localPosition = Vector3.zero;

        foreach (Renderer r in rends)
        {
            if (r != null && r.transform != cullChamberFloor)
            {
                r.enabled = true;
            }
        }
    }

    /// <summary>
    /// Instant end state of HideChild; the model's scale is left as it is.
    /// </summary>
    public void SetHidden()
    {
        cullChamberFloor.transform.localPosition = -Vector3.up;
        cullChamberLid.transform.localScale = Vector3.one;
        foreach (Renderer r in rends)
        {
            if (r != null)
            {
                r.enabled = false;
            }
        }
    }

    void Update()
    {
        if (isActive)
        {
            // Camera.main is read every frame while active.
            mAngle = Vector3.Angle(Camera.main.transform.forward, (transform.position - Camera.main.transform.position));
        }

        // Once a one-shot clip such as attack or roar finishes, this fades back to "idle_3".
        if(!mAnim.isPlaying)
        {
            mAnim.CrossFade("idle_3");
        }
    }

    void OnTrackingFound()
    {
        // The chained assignment sets both the collider and isActive to true.
        GetComponent<Collider>().enabled = isActive = true;

        // The assignment inside the condition stores whether DigitalToyUI wants this toy hidden.
        if(isHidingToy = !DigitalToyUI.ShouldBeShown(this))
        {
            SetHidden();
        }
        else
        {
            SetShown();
        }

        if(activeToys == null) { activeToys = new List<DigitalToy>();}
        // Found fires again as the status moves between detected and tracked, so the toy is added
        // only once.
        if(!activeToys.Contains(this)) activeToys.Add(this);
        mToy.SetActive(true);
        hideChild.SetActive(true);
        
        // fmGround is toggled only when it is this object's first child.
        if(transform.GetChild(0).gameObject == fmGround)
        {
            fmGround.SetActive(true);
        }

        foreach (MeshRenderer renderer in myTapMe.GetComponentsInChildren<MeshRenderer>())
        {
            renderer.enabled = true;
        }
        // The focused toy gets 1.5, other toys 0.5, and every toy gets 1 when nothing is focused.
        if (DigitalToyUI.FocusedToy != null)
        {
            if (DigitalToyUI.FocusedToy == this)
            {
                mChild.transform.localScale = Vector3.one * 1.5f;
            }
            else
            {
                mChild.transform.localScale = Vector3.one * .5f;
            }
        }
        else
        {
            mChild.transform.localScale = Vector3.one;
        }
    }

    void OnTrackingLost()
    {
        GetComponent<Collider>().enabled = isActive = isHidingToy = false;

        // Opens the chamber so the next found starts from a known state; the model is deactivated
        // just after, so nothing shows.
        SetShown();

        mToy.transform.localScale = defaultToyScale;
        
        if(activeToys != null) { activeToys.Remove(this); }
        mToy.SetActive(false);

        // Moves the target back to the world origin with no rotation while it is untracked.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        
        hideChild.SetActive(false);
        
        if(transform.GetChild(0).gameObject == fmGround)
        {
            fmGround.SetActive(false);
        }

        foreach (MeshRenderer renderer in myTapMe.GetComponentsInChildren<MeshRenderer>())
        {
            renderer.enabled = false;
        }
    }
}
