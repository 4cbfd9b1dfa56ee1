/*
 * Drives the camera rig either from the gyroscope controller or from an on-screen d-pad, and shows
 * a look-around prompt when neither moves. A finger landing on the d-pad collider switches to
 * d-pad mode: it disables the controller, swaps the finger-down handler for move and up handlers,
 * and records which finger owns the stick. The move handler turns that finger's position into xVal
 * and yVal, which Update applies each frame as yaw and pitch. Both modes feed idle timers that
 * Update checks before starting the prompt coroutine.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class GyroCameraController : MonoBehaviour
{
	public GameObject cInner;
	public float dPadRange = 90;
	public Camera vrCam;
	public GyroController controller;
	public UISprite dPadDongle;
	
	private float UIRootHeight = 200;
	/// <summary>
	/// -1 means no finger owns the d-pad; the move and up handlers ignore every other finger index.
	/// </summary>
	private int activeFingerIndex = -1;
	
	public GameObject GyroButton;
	public VRModeInput vrInput;
	private float xVal;
	private float yVal;
	/// <summary>
	/// Seconds since the last d-pad movement in d-pad mode; past 15 the prompt is shown.
	/// </summary>
	private float joystickTimer;
	
	/// <summary>
	/// Seconds the gyro-driven rotation has stayed under the movement threshold; past 5 the prompt
	/// is shown.
	/// </summary>
	private float accelerometerTimer;

	public UIWidget dPadBackground;
	private bool blinking = true;
	public Color colorOrange;
	
	private Vector3 lastVRRotation;
	
	public GameObject[] overrideVRObjects;
	public GameObject tutorialScreen;
	public GameObject lookAroundPrompt;
	public GameObject lookAroundPromptDeleteChild;
	
	void OnEnable () 
	{
		FingerGestures.OnFingerDown += CheckFingerHit;
		
		GyroButton.SetActive(false);
		// Gyro mode starts only on devices that report a gyroscope; otherwise the rig stays in
		// d-pad mode.
		controller.enabled = SystemInfo.supportsGyroscope;
		ColorDpad();
	}
	
	void ColorDpad()
	{
		dPadBackground.color = controller.enabled ? Color.red : Color.green;
	}
	
	void OnDisable()
	{
		FingerGestures.OnFingerDown -= CheckFingerHit;
		FingerGestures.OnFingerMove -= CheckFingerMove;
		FingerGestures.OnFingerUp -= CheckFingerUp;
	}
	
	void CheckFingerHit(int fingerIndex, Vector2 fingerPos)
	{
		RaycastHit rch;
		if (Physics.Raycast( UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out rch))
		{
			//UI update: it shouldn't matter that we can isolate the panel by its background, the DPad is a circle and the panel is a circle too, so you can pressthe corners
			if (rch.collider == dPadDongle.transform.parent.GetComponent<Collider>())
			{
				activeFingerIndex = fingerIndex;
				// With the down handler detached, a second finger can't take over the stick until
				// CheckFingerUp adds it back.
				FingerGestures.OnFingerDown -= CheckFingerHit;
				FingerGestures.OnFingerUp += CheckFingerUp;
				FingerGestures.OnFingerMove += CheckFingerMove;
				controller.enabled = false;
				ColorDpad();
				if (SystemInfo.supportsGyroscope)
				{
					GyroButton.SetActive(true);
				}
				// Keeps the rig's facing but clears its roll so world up is up before the d-pad
				// starts rotating it.
				cInner.transform.LookAt(cInner.transform.position + cInner.transform.forward, Vector3.up );
				// Called once so the dongle jumps under the finger at touch time instead of
				// waiting for the first move.
				CheckFingerMove(fingerIndex, fingerPos);
				blinking = false;
			}
		}
	}
	
	void CheckFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (fingerIndex != activeFingerIndex) return;
		
		Vector2 fp = fingerPos;
		// Centre-relative offset in half-screen-height units: on 1920x1080, a finger at (1500,
		// 540) gives (540, 0)*2/1080 = (1, 0).
		Vector2 dx = (fp - new Vector2(Screen.width/2, Screen.height/2))*2/Screen.height;
		Vector3 dxprime = dPadDongle.transform.parent.worldToLocalMatrix.MultiplyPoint(Vector3.up*UIRootHeight + new Vector3(dx.x, dx.y));
		
		//get magnitude of delta vector, if less than unit length/1.0, nothing changes
		//anything bigger than /1.0 and the vector gets turned into a unit vector: vector/Mag;
		if (dxprime.sqrMagnitude > dPadRange*dPadRange)
		{
			// Clamps to a circle of radius dPadRange: with 90, a local offset of (120, 90) has
			// length 150 and becomes (72, 54).
			dxprime = dxprime.normalized*dPadRange;
		}
		
		dPadDongle.transform.localPosition = dxprime;
		
		
		// Axes fall in [-1, 1]; the (72, 54) example gives xVal 0.8 and yVal 0.6.
		xVal = dxprime.x/dPadRange;
		yVal = dxprime.y/dPadRange;
		
		joystickTimer = 0;
	}
	
	void CheckFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(fingerIndex != activeFingerIndex) return;
		FingerGestures.OnFingerMove -= CheckFingerMove;
		FingerGestures.OnFingerUp -= CheckFingerUp;
		FingerGestures.OnFingerDown += CheckFingerHit;
		ResetDPadDongle();
	}
	
	void ResetDPadDongle()
	{
		dPadDongle.transform.localPosition = Vector3.zero;
		xVal = yVal = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (blinking)
		{
			dPadBackground.color = Color.Lerp(colorOrange, Color.white, Mathf.PingPong(Time.time, 1));
		}

		// While any listed object is active, the rig is hidden and the rest of Update is skipped
		// for that frame, including rotation and prompts; null entries are ignored.
		foreach (GameObject go in overrideVRObjects)
		{
			if (go == null) continue;
			
			if (go.activeInHierarchy)
			{
				cInner.SetActive(false);
				return;
			}
		}
		
		if (Viewer.isActive)
		{
			if (cInner.activeSelf)
			{
				cInner.SetActive(false);
			}
			return;
		}
		else
		{
			if (!cInner.activeSelf) cInner.SetActive(true);
		}
		
		if(!controller.enabled)
		{
			joystickTimer += Time.deltaTime;
			
			//checking for upside-down
			if (Vector3.Angle(Vector3.up, cInner.transform.up) > 135) //check if it's upside-down
			{
				StartCoroutine(TwistCamera());
			}
			
			// Full deflection yaws 90 degrees per second about world up; pitch runs at half that
			// rate about the local right axis and pauses during a twist.
			cInner.transform.Rotate(Vector3.up, xVal*90*Time.deltaTime, Space.World);

			if (!isTwisting)
			{
				cInner.transform.Rotate(Vector3.right, -yVal*90*Time.deltaTime*0.5f, Space.Self);
			}
		}
		
		if (controller.enabled)
		{
			MeasureAccelerometer();
		}
		
		
		if (accelerometerTimer > 5 || joystickTimer > 15)
		{
			accelerometerTimer = 0;
			joystickTimer = 0;
			if (!lookAroundPrompt.activeSelf && !tutorialScreen.activeSelf)
			{
				StartCoroutine(GyroPrompt());
			}
		}

	}

	
	void MeasureAccelerometer()
	{
		accelerometerTimer += Time.deltaTime;
		
		// A change of more than 2 in Euler angles counts as movement; a wrap from 359 to 1 degrees
		// also counts.
		Vector3 d = lastVRRotation - controller.transform.rotation.eulerAngles;
		if(d.magnitude > 2)
		{
			accelerometerTimer = 0;
			if (lookAroundPrompt.activeSelf)
			{
				lookAroundPrompt.SetActive(false);
			}
		}
		lastVRRotation = controller.transform.rotation.eulerAngles;
	}
	
	
	IEnumerator GyroPrompt()
	{
		lookAroundPrompt.SetActive(true);
		yield return new WaitForSeconds(4);
		lookAroundPrompt.SetActive(false);
		accelerometerTimer = 0;
	}
	
	void EnableGyro()
	{
		controller.enabled = true;
		ColorDpad();
		GyroButton.SetActive(false);
		FingerGestures.OnFingerMove -= CheckFingerMove;
		FingerGestures.OnFingerUp -= CheckFingerUp;
		ResetDPadDongle();
	}
	
	
	bool isTwisting;
	IEnumerator TwistCamera()
	{
		if(isTwisting)
		{
			yield break;
		}
		isTwisting = true;
		yield return null;
		
		float twistTime = 0.5f;
		// The roll runs at 360 degrees per second for half a second; the leftover step below uses
		// the remaining time, so the total is exactly 180 degrees.
		while(twistTime > Time.deltaTime)
		{
			twistTime -= Time.deltaTime;
			cInner.transform.Rotate(Vector3.forward, 360*Time.deltaTime, Space.Self);
			yield return null;
		}
		
		cInner.transform.Rotate(Vector3.forward, 360*twistTime, Space.Self);
		yield return null;
		isTwisting = false;
	}
	
	public UISlider zoomSlider;
	public void ZoomCamera()
	{
		if (Viewer.isActive) return;
		// A slider value of 0 gives a 60 degree field of view, 1 gives 25 and 0.5 gives 42.5.
		vrCam.fieldOfView = Mathf.Lerp(60, 25, UIProgressBar.current.value);
	}
	
	public void DeleteLookAroundPrompt()
	{
		Destroy(lookAroundPromptDeleteChild);
	}
	
	
}
