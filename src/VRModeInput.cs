/*
 * Handles input in the VR explore scene. Each frame it hides or restores menus, and it turns a tap
 * on a DataNode seen by vrCam into Viewer.SetNode. The explore UI shows only while the viewer is
 * inactive. A pinch nudges the zoom slider, and ZoomCamera turns the slider's value into the
 * camera's field of view.
 */
using UnityEngine;

public class VRModeInput : MonoBehaviour {

	public GameObject ExploreUI;
	public Camera vrCam;
	public GameObject[] TapMes;
	public MatSwap[] Animales;
	public GameObject[] hideIfMenus;
	public GameObject[] menusTriggerHide;
	public GameObject tutorialObject;
	public UISlider zoomSlider;

	public bool skipFingerUp = false;

	void ToggleTapObjects(bool _toggle)
	{
		for (int i = 0; i < TapMes.Length; i++)
		{
			TapMes[i].SetActive(_toggle);
		}

		for (int i= 0; i < Animales.Length; i++)
		{
			Animales[i].SetMap(_toggle);
		}
	}

	void Start () {
		// Subscribed in Start and removed in OnDestroy.
		FingerGestures.OnPinchMove +=new FingerGestures.PinchMoveEventHandler(OnPinch);
		ToggleTapObjects(true);
	}

	void OnDestroy () {
		FingerGestures.OnPinchMove -= OnPinch;
	}

	public void GoHome()
	{
		Application.LoadLevel("MemoryDumpScene");
	}

	public void ZoomCamera()
	{
		if (Viewer.isActive){return;}
		
		if (vrCam != null && UIProgressBar.current != null)
		{
			// A slider value of 0 gives 60 degrees and 1 gives 25, so 0.5 gives 42.5; higher
			// values zoom in.
			vrCam.fieldOfView = Mathf.Lerp(60, 25, UIProgressBar.current.value);
		}
	}

	private void OnPinch(Vector2 _fingerPos1, Vector2 _fingerPos2, float _delta)
	{
		// The pinch delta is scaled by screen width, so 100 pixels on a 1000-pixel-wide screen
		// adds 0.1.
		zoomSlider.value += _delta / Screen.width;
	}
	
	void Update () 
	{
		HideMenus();

		if (Input.GetMouseButtonDown(0))
		{
			if (Viewer.isActive || skipFingerUp || tutorialObject.activeSelf)
			{
				return;
			}

			// A hit on the UI camera's ray means the tap landed on UI, so the scene is not probed.
			if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition)))
			{
				return;
			}

			RaycastHit rayRes;

			if (vrCam != null && Physics.Raycast(vrCam.ScreenPointToRay(Input.mousePosition), out rayRes))
			{
				DataNode node;
				node = rayRes.collider.gameObject.GetComponent<DataNode>();
				if (node != null)
				{
					Viewer.SetNode(node);
					ToggleTapObjects(false);
				}
			}
		}

		ExploreUI.SetActive(!Viewer.isActive);
	}

	void LateUpdate()
	{
		// skipFingerUp lasts only until the end of the frame, so SkipFingerUp blocks a tap only
		// when it is called before this Update in the same frame.
		skipFingerUp = false;
	}

	public void SkipFingerUp()
	{
		skipFingerUp = true;
	}

	void HideMenus()
	{
		bool hideEm = false;

		for (int i = 0; i < menusTriggerHide.Length; i ++)
		{
			GameObject currentToHide = menusTriggerHide[i];

			// The first active trigger menu hides every menu in hideIfMenus; when none is active,
			// they are all shown again.
			if (currentToHide != null && currentToHide.activeInHierarchy)
			{
				for (int x = 0; x < hideIfMenus.Length; x ++)
				{
					if (hideIfMenus[x].activeSelf)
					{
						hideIfMenus[x].SetActive(false);
					}
				}
				hideEm = true;
				break;
			}
		}

		if (hideEm){ return;}

		for (int i = 0; i < hideIfMenus.Length; i ++)
		{
			if (!hideIfMenus[i].activeSelf)
			{
				hideIfMenus[i].SetActive(true);
			}
		}
		return;

	}
}
