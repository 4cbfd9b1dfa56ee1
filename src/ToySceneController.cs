/*
 * Coordinates the toy scene around the set of tracked targets reported through FoundTracker and
 * LostTracker. Each change reruns UpdateTrackingGUI. It hides the X-ray toggles when certain
 * targets are in view, drives the camera's night vision from the X-ray toggle, and shows the pause
 * screen whenever nothing is tracked or the tutorial is open. Update also routes taps each frame:
 * first buttons hit by the main camera, then UI-camera hits, then the nearest card, platform or
 * crate along the ray. Toggle changes push UpdateTracking to every tracked object by message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public class ToySceneController : MonoBehaviour
{
	public static ToySceneController i;
	private bool toyModeActive;
	public ToySceneToyPlatform[] toyPlatforms;
	public GameObject pauseScreen;
	public GameObject pauseScreenChildToggle;
	public GameObject tutorialScreen;
	public GameObject viewer;
	public GameObject guiScreen;
	public GameObject guiScreenChildToggle;
	public GameObject LanguageValidation;
	public GameObject resetAnimationButton;
	ARCameraController arCameraController;
	private List<GameObject> knownTrackers = new List<GameObject>();
	public static bool trackToyIntoViewer = true;
	public UIToggle toyModeXrayToggle;
	public UIToggle toyModeXrayLabelsToggle;
	public string mainMenuScene;
	public Camera uiCam;
	
	public bool isTracking{
		get{
			return knownTrackers.Count > 0;
		}
	}
	
	public bool toyModeXrayActive{
		get{
			return toyModeXrayToggle.value;
		}
	}
	

	public bool toyModeXrayLabelsActive{
		get
		{
			return toyModeXrayLabelsToggle.value;
		}
	}
	

	void Awake()
	{
		i = this;
		// Read from ARCameraController.i here, so that controller's Awake must run before this
		// one.
		arCameraController = ARCameraController.i;
	}

	public void ResetAnimation()
	{
		ToySceneCard.ResetAnimation();
	}
	
	
	void Update()
	{
		pauseScreenChildToggle.SetActive(!Viewer.isActive);
		guiScreenChildToggle.SetActive(!Viewer.isActive);
		resetAnimationButton.SetActive(ToySceneCard.cardTracking);
		HandleInput();
	}


	void HandleInput()
	{
		// Taps are handled only while a target is tracked, the viewer is closed and the tutorial
		// is hidden.
		if (knownTrackers.Count > 0 && !Viewer.isActive && !tutorialScreen.activeSelf && Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				if (hit.collider.GetComponent<UIButton>() != null)
				{
					// A button hit by the main camera gets OnClick sent directly, and that ends
					// the tap.
					hit.collider.SendMessage("OnClick");
					return;
				}
			}

			if (CheckUI()) return;

			RaycastHit[] allHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
			// RaycastAll returns hits in no set order, so they are sorted nearest first.
			System.Array.Sort(allHits, (a, b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit hit2 in allHits)
			{
				if (hit2.collider.GetComponent<ToySceneCard>())
				{
					hit2.collider.GetComponent<ToySceneCard>().OnTap();
					// Only the first matching hit along the ray, the nearest, is tapped.
					break;
				}
				else if (hit2.collider.GetComponent<ToySceneToyPlatform>())
				{
					hit2.collider.GetComponent<ToySceneToyPlatform>().OnTap();
					break;
				}
				else if (hit2.collider.name == "Breakable Crate")
				{
					// A collider with this name passes the tap to the platform on its parent.
					hit2.collider.transform.parent.GetComponent<ToySceneToyPlatform>().OnTap();
					break;
				}
			}
		}
	}
	
	public void TrackToyIntoViewerToggle()
	{
		trackToyIntoViewer = UIToggle.current.value;
	}
	
	public void FoundTracker(GameObject go)
	{
		if (!knownTrackers.Contains(go)) knownTrackers.Add(go);
		UpdateTrackingGUI();
	}
	
	public void LostTracker(GameObject go)
	{
		if (knownTrackers.Contains(go)) knownTrackers.Remove(go);
		UpdateTrackingGUI();
	}
	
	public void UpdateTrackingAfterTutorial()
	{
		StartCoroutine(WaitAFrameAndUpdate());
	}
	
	IEnumerator WaitAFrameAndUpdate()
	{
		yield return new WaitForFixedUpdate();
		UpdateTrackingGUI();
	}
	
	public void UpdateTrackingGUI()
	{
		// The X-ray toggle starts shown. A card, a lone platform whose crate is untapped, or a
		// simple tracker hides and clears both toggles. The simple-tracker case does not break, so
		// later entries are still checked.
		toyModeXrayToggle.gameObject.SetActive(true);
		foreach(GameObject go in knownTrackers)
		{
			if (go.GetComponent<ToySceneCard>())
			{
				toyModeXrayToggle.value = false;
				toyModeXrayToggle.gameObject.SetActive(false);
				toyModeXrayLabelsToggle.value = false;
				toyModeXrayLabelsToggle.gameObject.SetActive(false);
				break;
			}
			else if (go.GetComponent<ToySceneToyPlatform>() && knownTrackers.Count==1 && !go.GetComponent<ToySceneToyPlatform>().labelsCrateTapped)
			{
				toyModeXrayToggle.value = false;
				toyModeXrayToggle.gameObject.SetActive(false);
				toyModeXrayLabelsToggle.value = false;
				toyModeXrayLabelsToggle.gameObject.SetActive(false);
				break;
			}
			else if (go.GetComponent<ToyModeSimpleTracker>())
			{
				toyModeXrayToggle.value = false;
				toyModeXrayToggle.gameObject.SetActive(false);
				toyModeXrayLabelsToggle.value = false;
				toyModeXrayLabelsToggle.gameObject.SetActive(false);
			}
		}
		
		UpdateXRayMode();
		
		bool pause = true;
		// pause is false only with a target tracked and the tutorial closed; it also drives the
		// camera's depth toggle.
		if (knownTrackers.Count > 0 && !tutorialScreen.activeSelf) pause = false;
		pauseScreen.SetActive(pause);
		arCameraController.ToggleARDepth(pause);
		guiScreen.SetActive(!pause);
	}
	
	public void ToggleXRayMode()
	{
		// Turning X-ray off clears the labels too, and the labels toggle is shown only while X-ray
		// is on.
		if (!toyModeXrayActive) toyModeXrayLabelsToggle.value = false;
		toyModeXrayLabelsToggle.gameObject.SetActive(toyModeXrayActive);
		UpdateTrackers();
		UpdateXRayMode();
	}
	
	public void ToggleXRayLabels()
	{
		UpdateTrackers();
	}
	
	void UpdateXRayMode()
	{
		arCameraController.ToggleNightVision(toyModeXrayActive && knownTrackers.Count>0);
	}
	
	void UpdateTrackers()
	{
		foreach(GameObject go in knownTrackers)
		{
			// DontRequireReceiver lets targets without an UpdateTracking method ignore the
			// message.
			go.SendMessage("UpdateTracking",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void BackToMenu()
	{
		// Application.LoadLevel replaces the current scene, chosen by name.
		Application.LoadLevel(mainMenuScene);
	}
	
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
