// The VRMode scene: a lookout above the savanna. The gyro or an on-screen d-pad turns the camera, a
// pinch or the slider zooms, a tap on a creature opens the shared viewer for it, and VR mode unlocks
// by scanning the VR marker or by buying it (IAPHandler).
using UnityEngine;
using Vuforia;

public static class VRMode
{
	public static void Scene()
	{
		StartScenes.Persistent();
		GameObject ui = Build.UI();
		// Here the UI root sits 200 up and scales its pixels as NGUI's root does (2 / activeHeight):
		// the d-pad turns a finger's offset from the screen's centre into a point of the root by that
		// arithmetic (GyroCameraController.UIRootHeight).
		ui.transform.position = Vector3.up * 200f;
		ui.transform.localScale = Vector3.one * (2f / 1080f);
		Camera uiCam = ui.transform.Find("Camera").GetComponent<Camera>();
		uiCam.orthographicSize = 1f;
		uiCam.nearClipPlane = 0.01f;
		// The store wakes first: VRTrackingAndUnlock asks it for the purchase when it is enabled.
		IAPHandler iap = Purchases.Store(ui.transform);

		GameObject mode = Build.Obj("VRMode");
		VRModeInput input = mode.Add<VRModeInput>();
		GyroCameraController look = mode.Add<GyroCameraController>(g => g.colorOrange = new Color(1f, 0.5f, 0f));
		VRTrackingAndUnlock unlock = mode.Add<VRTrackingAndUnlock>();

		// The creatures on the ground below the lookout, each a VR node with its tap hint.
		GameObject vr = Build.Obj("VR");
		TapMeBookMode book = vr.Add<TapMeBookMode>(b => b.dataNodesOnly = true);
		Material glow = new Material { name = "TapMe glow" };
		int count = Creatures.Titles.Length;
		input.TapMes = new GameObject[count];
		input.Animales = new MatSwap[count];
		for (int i = 0; i < count; i++)
		{
			string title = Creatures.Titles[i];
			GameObject c = Build.Obj(title, vr.transform, (i - 1) * 6f);
			book.dataNodes.Add(c.Add<DataNode>(d => { d.title = title; d.isVRNode = true; d.videoName = title; }));
			Build.Box(c, 3f, 3f, 3f);
			c.Add<SkinnedMeshRenderer>(r => r.sharedMaterial = new Material { name = title });
			input.Animales[i] = c.Add<MatSwap>(m => m.setMaterial = glow);
			input.TapMes[i] = Build.Obj("TapMe", c.transform, 0f, 2f);
		}

		// The camera rig: the gyro (or the d-pad) turns it; it looks down on the savanna.
		GameObject rig = Build.Obj("VRCamera", null, 0f, 10f);
		rig.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		GyroController gyro = rig.Add<GyroController>();
		Camera cam = Build.WorldCamera("Camera", Vector3.zero);
		cam.transform.SetParent(rig.transform, false);

		// The AR camera's VR marker: scanning it unlocks VR mode; the viewer's zoom turns it on.
		GameObject tracking = Build.Obj("VRTracking");
		GameObject marker = Build.Obj("Marker", tracking.transform);
		marker.Add<TrackableBehaviour>(t => t.mTrackableName = "VRMarker");
		marker.Add<VRTracking>(t => t.boop = Build.Clip("boop"));

		Viewer viewer = ViewerScene.Create(ui.transform, book);
		viewer.VRTrackingObject = tracking;

		GameObject explore = Build.Obj("Explore", ui.transform);
		GameObject pad = Build.Obj("DPad", explore.transform, -700f, -350f);
		Build.Box(pad, 300f, 300f);
		look.dPadBackground = pad.Add<UISprite>(s => { s.width = 300; s.height = 300; });
		look.dPadDongle = Build.Obj("Dongle", pad.transform).Add<UISprite>();
		look.GyroButton = Build.MessageButton(explore.transform, "Gyro", mode, "EnableGyro", -700f, -100f);
		UISlider zoom = Build.Slider(explore.transform, "Zoom", 0f, input, "ZoomCamera", 850f, 0f);
		Build.Button(explore.transform, "Home", input, "GoHome", -850f, 450f);
		look.lookAroundPrompt = Panel(explore.transform, "LookAround", "LookAround");

		GameObject tutorial = Panel(ui.transform, "Tutorial", "VRTutorial");
		Build.Button(tutorial.transform, "OK", null, null, 0f, -300f).Add<AuthHideShow>(h => h.hide = new[] { tutorial });
		GameObject prompt = Panel(ui.transform, "Unlock", "VRLocked");
		Build.Button(prompt.transform, "Buy", unlock, "BuyVRMode", -200f, -300f);
		Build.Button(prompt.transform, "Restore", unlock, "RestorePurchases", 200f, -300f);
		GameObject acquired = Panel(ui.transform, "Unlocked", "VRUnlocked");
		Build.Button(acquired.transform, "OK", unlock, "DestroyPurchaseScreens", 0f, -300f)
			.Add<AuthHideShow>(h => { h.hide = new[] { acquired }; h.show = new[] { tutorial }; });

		input.ExploreUI = explore;
		input.vrCam = cam;
		input.tutorialObject = tutorial;
		input.zoomSlider = zoom;
		input.hideIfMenus = new[] { pad, zoom.gameObject };
		input.menusTriggerHide = new[] { tutorial, prompt, acquired, iap.mLocalMenu };
		look.cInner = rig;
		look.controller = gyro;
		look.tutorialScreen = tutorial;
		look.overrideVRObjects = new[] { prompt };
		unlock.promptUnlockMenus = prompt;
		unlock.tutorialMenu = tutorial;
		unlock.unlockAcquiredMenu = acquired;
		unlock.destroyIfUnlocked = new[] { prompt };
	}

	/// <summary>A panel with its text (inactive until a script shows it).</summary>
	static GameObject Panel(Transform parent, string name, string key)
	{
		GameObject panel = Build.Obj(name, parent).Off();
		Build.Text(panel.transform, "Text", key);
		return panel;
	}

	public static void RegisterAssets() { }
}
