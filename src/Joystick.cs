/*
 * Reads a drag that begins on any of this object's child colliders as a joystick, and publishes a
 * unit direction through static members. A press on the pad marks it in use and records the start
 * point. While the button is held, the offset moves the centre sprite within dPadRange; release
 * resets everything. A countdown restarts the finger hint and the blinking after
 * inactiveFingerTime seconds without a drag.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public static bool inUse = false;
	public float dPadRange = 90;
	private static Vector3 currentDelta;
	public static Vector2 dPadDirection {get {return new Vector2(currentDelta.x, currentDelta.y);}}
	
   public bool noColors;
   public UISprite dPadCenter;
   public UIWidget dPadBackground;
   public GameObject fingerAnimation;
   private float inactivityTimer;
   public float inactiveFingerTime = 15;
   
   private Collider[] mColliders;

   private void Awake()
   {
	  mColliders = GetComponentsInChildren<Collider>();
	  fingerAnimation.SetActive(true);
   }

   void OnEnable()
   {
	  inUse = false;
	  ResetDPad();
   }
   
   private Vector3 startPosition;

   // Update is called once per frame
   void Update()
   {	
      // Dragging refills this countdown; once it runs out it stays clamped at zero, so the hint
      // and blink continue every frame.
      inactivityTimer -= Time.deltaTime;
	  if (inactivityTimer < 0)
	  {
		 inactivityTimer = 0;
         fingerAnimation.SetActive(true);
         dPadBackground.color = Color.Lerp(noColors ? Color.green : Color.red, Color.white, Mathf.PingPong(Time.time, 1));
	  }
	  
      if (Input.GetMouseButtonDown(0))
      {
		if (CheckRaycast())
		{
				inUse = true;
                dPadBackground.color = noColors ? Color.white : Color.green;
				startPosition = Input.mousePosition;
			}
      }

      if (inUse && Input.GetMouseButton(0))
      {
		inactivityTimer = inactiveFingerTime;
		fingerAnimation.SetActive(false);
		Vector3 dx = Input.mousePosition - startPosition;
		// On a screen 1080 pixels high, a 54-pixel drag gives 54*800/1080 = 40 units, inside the
		// default range of 90.
		currentDelta = dx * 40 * 20 / Screen.height; //scaled by 40 for easier to see visuals while debugging, and scaled by 20 to counter the UIRoot's scale
		if (currentDelta.magnitude > dPadRange)
		{
			dPadCenter.transform.localPosition = currentDelta.normalized * dPadRange;
		}
		else
		{
			dPadCenter.transform.localPosition = currentDelta;
		}
		  // Normalised after the sprite is placed, so dPadDirection gives only direction, not drag
		  // distance.
		  currentDelta.Normalize();
      }

      if (inUse && Input.GetMouseButtonUp(0))
      {
         inUse = false;
         ResetDPad();
      }
   }
   
   private void ResetDPad()
   {
	   currentDelta = Vector3.zero;
	   if (!noColors)
	   {
			dPadBackground.color = Color.red;
	   }
	  dPadCenter.transform.localPosition = Vector3.zero;
   }
	
	private bool CheckRaycast()
	{
		Ray myRay = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
		// RaycastAll lets the pad register even when another collider lies in front of it.
		RaycastHit[] rchs = Physics.RaycastAll(myRay);
		foreach (RaycastHit rch in rchs)
		{
			foreach(Collider c in mColliders)
			{
				if(rch.collider == c)
				{
					return true;
				}
			}
		}
		return false;
	}
	

}
