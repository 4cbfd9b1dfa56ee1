/*
 * Turns screen taps into book-cover cycling, toy focus, or opening the viewer on a tapped node.
 * Each frame it picks the visible menu from the combined tracking state of the book cover cycle, a
 * DataNode status number and a digital toy. Opening the viewer pauses the object tracker until the
 * viewer closes. The first frame with any tracking stores a persistent unlock flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, giving static access to the most recently awakened instance.
	/// </summary>
	public static MainController i;

	//----------------------------------------------------------------------------------------------
	public GameObject menu_Pause;
	public GameObject menu_Tracking;
	public GameObject menu_Viewer;
	public GameObject menu_DigitalToy;

	public GameObject resetAnimButton;

	public GameObject menu_tutorial;
	public GameObject menu_Tracking_CoverArrows;

	public GameObject shadowLight;

	public ARCameraController arCameraController;
	
	public GameObject LanguageValidation;

	public ToyModeController toyModeController;

	//----------------------------------------------------------------------------------------------
	public List<GameObject> knownTrackers = new List<GameObject>();

	//----------------------------------------------------------------------------------------------
	private bool unlockedByScanning;

	//----------------------------------------------------------------------------------------------
	public static bool isTracking {
		get {
			if ( BookCoverCycle.isTracking ) return true;
			// DataNode reports an int rather than a bool; any nonzero value counts as tracking.
			if ( DataNode.isTracking != 0 ) return true;
			if ( DigitalToy.isTracking ) return true;
			return false;
		}
	}

	//----------------------------------------------------------------------------------------------
	void Awake() {
		i = this;
	}

	//----------------------------------------------------------------------------------------------
	void Start() {

		FingerGestures.OnFingerTap += HandleFingerGesturesOnTap;

		// Any stored value other than "false" counts as unlocked; a missing key reads as "false".
		unlockedByScanning = PlayerPrefs.GetString( "unlockedByScanning", "false" ) == "false" ? false : true;

		shadowLight.GetComponent<Light>().shadows = Options.shadowsEnabled ? LightShadows.Soft : LightShadows.None;

		// Keeps camera focus current
		if (!Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO ))
		{
			//If continuous autofocus mode is unsupported, use the normal autofocus.
			InvokeRepeating ("CameraFocus", 2f, 1f);
		}
	}

	//----------------------------------------------------------------------------------------------
	void OnDisable() {
		FingerGestures.OnFingerTap -= HandleFingerGesturesOnTap;
	}

	//----------------------------------------------------------------------------------------------
	void CameraFocus(){
		// Runs every second after a 2 second delay, and only when continuous autofocus was
		// refused. While anything is tracked it leaves focus alone; otherwise it triggers one
		// autofocus pass.
		if(isTracking) return;
		Vuforia.CameraDevice.Instance.SetFocusMode( Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO );		//Fixes the camera even if autofocus isn't supported, while saving battery.
	}

	//----------------------------------------------------------------------------------------------
	public void FoundTracker( GameObject _tracker) {
		if ( !knownTrackers.Contains( _tracker ) ) {
			knownTrackers.Add( _tracker );
		}
	}

	//----------------------------------------------------------------------------------------------
	public void LostTracker( GameObject _tracker) {
		if ( knownTrackers.Contains( _tracker ) ) {
			knownTrackers.Remove( _tracker );
		}
	}

	//----------------------------------------------------------------------------------------------
	private void HandleFingerGesturesOnTap( int finger, Vector2 fingerPos ) {

		// A hit through the UI camera means the tap landed on interface, so the scene ignores it.
		// Both raycasts use Input.mousePosition rather than fingerPos.
		if ( Physics.Raycast( UICamera.mainCamera.ScreenPointToRay( Input.mousePosition ) ) ) return;

		//----
		if ( BookCoverCycle.isTracking ) {

			Debug.Log( "Book Cycle" );

			TapMeBookMode.i.CoverTapped();

			BookCoverCycle.instance.Next();
		//----
		} else {

			RaycastHit hit;
			if ( Physics.Raycast( Camera.main.ScreenPointToRay( Input.mousePosition ), out hit ) ) {

				GameObject go 		= hit.collider.gameObject;
				DigitalToy toy 		= go.GetComponent<DigitalToy>();
				LabelNode lblNode 	= go.GetComponent<LabelNode>();
				DataNode dataNode 	= go.GetComponent<DataNode>();

				Debug.Log( go.name );

				if ( toy 		!= null ) {
					DigitalToyUI.ToggleFocus( toy );

					TapMeBookMode.i.DigitalToyTapped();
				}

				// While toys are active, a tap only reaches toys and label or data nodes are
				// ignored.
				if ( toyModeController.toysActive ) return;


				// The viewer is shown before its node is set. The coroutine stops tracking from
				// the next frame until the viewer closes.
				if ( lblNode 	!= null || dataNode	!= null ) {
			      	Viewer.i.gameObject.SetActive( true );

					StartCoroutine( DisableTrackingWhileViewer() );

					TapMeBookMode.i.BookTapped();
				}
				if (lblNode		!= null) Viewer.SetNode( lblNode.parentNode );
				if (dataNode	!= null) Viewer.SetNode( dataNode.GetComponent<DataNode>() );

			}
		}
	}

	//----------------------------------------------------------------------------------------------
	public void NextCover() {
		if ( BookCoverCycle.isTracking ) {

			TapMeBookMode.i.CoverTapped();

			BookCoverCycle.instance.Next();
		}
	}

	//----------------------------------------------------------------------------------------------
	public void LastCover() {
		if ( BookCoverCycle.isTracking ) {

			TapMeBookMode.i.CoverTapped();

			BookCoverCycle.instance.Last();
		}
	}

	//----------------------------------------------------------------------------------------------
	void Update() {

		// The first frame with any tracking saves the flag, and Start reads it back on later
		// launches.
		if ( !unlockedByScanning && isTracking ) {
			unlockedByScanning = true;
			PlayerPrefs.SetString("unlockedByScanning", "true");
			PlayerPrefs.Save();
		}

		//----
		if ( menu_Viewer.activeSelf ) {

			// An open viewer takes precedence: pause, tracking and toy menus are all hidden
			// whatever the tracking state. The activeSelf guards make the per-frame calls no-ops
			// once the state has settled.
			arCameraController.ToggleARDepth(true);

			if ( menu_Pause.activeSelf ) menu_Pause.SetActive( false );

			if ( menu_Tracking.activeSelf ) menu_Tracking.SetActive( false );

			if ( menu_DigitalToy.activeSelf ) menu_DigitalToy.SetActive( false );

		} else {

			arCameraController.ToggleARDepth(!isTracking);

			if ( !isTracking ) {

				if ( !menu_Pause.activeSelf ) menu_Pause.SetActive( true );

				if ( menu_Tracking.activeSelf ) menu_Tracking.SetActive( false );

				if ( menu_DigitalToy.activeSelf ) menu_DigitalToy.SetActive( false );

			} else {
				
				// The reset button shows for DataNode values 2 and 3, or for a tracked cover with
				// its platter, but never while toys are active; ResetAnimation tests the same
				// conditions.
				bool animRespawnShow = DataNode.isTracking == 3 ||
										DataNode.isTracking == 2 ||
									  (BookCoverCycle.isTracking &&
									  BookCoverCycle.isTrackingPlatter);

				if(toyModeController.toysActive) animRespawnShow = false;

				resetAnimButton.SetActive(animRespawnShow);

				//----
				if ( menu_Pause.activeSelf ) menu_Pause.SetActive( false );

				//----
				if ( DigitalToy.isTracking ) {
						
					// A tracked digital toy gets the toy menu; any other tracking gets the
					// tracking menu.
					if ( menu_Tracking.activeSelf ) menu_Tracking.SetActive( false );

					if ( !menu_DigitalToy.activeSelf ) menu_DigitalToy.SetActive( true );

				} else {
						
					if ( !menu_Tracking.activeSelf ) menu_Tracking.SetActive( true );

					if ( menu_DigitalToy.activeSelf ) menu_DigitalToy.SetActive( false );

				}
			}
		}

		if ( menu_Tracking.activeSelf ) {
			// Cover arrows follow book cover tracking only while the tracking menu is visible;
			// otherwise they keep their last state.
			menu_Tracking_CoverArrows.SetActive( BookCoverCycle.isTracking );
		}

	}

	//----------------------------------------------------------------------------------------------
	IEnumerator DisableTrackingWhileViewer() {
		// Waits one frame before stopping the tracker. If the tracker is missing, that is logged
		// and only the wait for the viewer remains.
		yield return null;

		Vuforia.ObjectTracker it = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();
		if( it != null)
			it.Stop();
		else
			Debug.Log( "ImageTracker null");
		
		while ( Viewer.isActive ) yield return null;
		if(it != null)
			it.Start();
	}

	//----------------------------------------------------------------------------------------------
	void BackToMenu() {
		Application.LoadLevel("MemoryDumpScene");
	}
	
	public void ResetAnimation(){
		// Value 3 triggers both resets, 2 only the platter respawn, and 1 only the toy rotation
		// and scale reset.
		if ( DataNode.isTracking == 3 || DataNode.isTracking == 2 ) DataNode.RespawnPlatter();
		if ( DataNode.isTracking == 3 || DataNode.isTracking == 1 ) DataNode.ResetToyRotScale();
		if( BookCoverCycle.isTracking && BookCoverCycle.isTrackingPlatter){
			BookCoverCycle.instance.Show();
		}
	}
}
