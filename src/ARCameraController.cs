/*
 * Configures the AR camera for the active scene and reacts to the night-vision filter. Start calls
 * UpdateValues, which enables the depth object, turns night vision off, sets the image-target
 * limit by scene name and requests continuous autofocus. If that request fails, Update falls back
 * to a one-shot focus on each tap. LateUpdate watches the filter's enabled flag and plays a switch
 * sound through the AudioSource that Awake adds.
 */
using UnityEngine;
using Vuforia;

public class ARCameraController : MonoBehaviour {
	public static ARCameraController i;

	public CameraFilterPack_NightVisionFX nightVision;
	public GameObject arDepth;
	AudioClip xrayOn, xrayOff;
	bool wasXrayOn = false;

    private void Awake() {
        i = this;
		xrayOn = Resources.Load<AudioClip>("xray on");
		xrayOff = Resources.Load<AudioClip>("xray off");
		// LateUpdate fetches this source with GetComponent, so it must exist before the first
		// frame.
		gameObject.AddComponent<AudioSource>();
	}
	public bool forceNoTag = false;

	void Start() {
		UpdateValues();
	}

	void UpdateValues(){
		ToggleARDepth(true);
		ToggleNightVision(false);

		string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		bool ARMode = true;
		bool camOn = true;
		if(scene == "BookMode") {
			VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 2);
		}
		else if(scene == "PenMode") {
			VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 5);
		}
		else if(scene == "ToyMode") {
			VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 5);
		}
		else if(scene == "VRMode") {
			VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 1);
		}
		else if(scene == "Landing" || scene == "MemoryDumpScene" || scene == "MemoryDumpScenePen"|| scene == "preloadload") {
			ARMode = false;
		}
		else {
			ARMode = false;
			camOn = false;
		}
		// Scenes not listed above turn the listener off; the listed non-AR scenes keep it on.
		GetComponent<AudioListener>().enabled = camOn;
		// Records whether the device accepted continuous autofocus; when it did not, Update
		// triggers a single focus per tap.
		isAutoFocusing = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		
	}

	bool isAutoFocusing = false;
    
    void Update() {
    	// A tap whose ray from the UI camera hits a collider does not trigger a refocus.
    	if(Input.GetMouseButtonDown(0) && !isAutoFocusing && !Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition))) {
    		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
    	}


		if(forceNoTag && tag == "MainCamera")
			tag = "Untagged";
    }

    void LateUpdate() {
		// Sound plays only when the flag changes. Start turns the filter off, which matches the
		// initial false, so nothing plays at launch.
		if(wasXrayOn != nightVision.enabled) {
			wasXrayOn = nightVision.enabled;
			if(nightVision.enabled) {
				GetComponent<AudioSource>().Stop();
				GetComponent<AudioSource>().clip = xrayOn;
				GetComponent<AudioSource>().Play();
			}
			else {
				GetComponent<AudioSource>().Stop();
				GetComponent<AudioSource>().clip = xrayOff;
				GetComponent<AudioSource>().Play();
			}
		}
    }
     
    public void ToggleARDepth(bool _on) {
    	arDepth.SetActive(_on);

    }

    public void ToggleNightVision(bool _on) {
    	nightVision.enabled = _on;
    }
}
