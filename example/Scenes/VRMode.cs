// The VRMode scene: a lookout above the savanna. The gyro or an on-screen d-pad turns the camera, a
// pinch or the slider zooms, a tap on a creature opens the shared viewer for it, and VR mode unlocks
// by scanning the VR marker or by buying it (IAPHandler). The savanna has its sky, terrain, water and
// animated creatures; ten taps outside the viewer set off a secret.
using StandIn;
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
		// The background camera keeps the zoomed camera's projection.
		Build.Obj("Background", cam.transform).Add<Camera>().gameObject.Add<MatchCameraDimensions>(m => m.cameraToMatch = cam);
		Savanna(rig.transform, book);

		// The AR camera's VR marker: scanning it unlocks VR mode; the viewer's zoom turns it on.
		GameObject tracking = Build.Obj("VRTracking");
		GameObject marker = Build.Obj("Marker", tracking.transform);
		marker.Add<TrackableBehaviour>(t => t.mTrackableName = "VRMarker");
		marker.Add<VRTracking>(t => t.boop = Build.Clip("boop"));

		Viewer viewer = ViewerScene.Create(ui.transform, book);
		viewer.VRTrackingObject = tracking;
		// Ten taps outside the viewer set off the particles.
		GameObject secret = Build.Obj("SecretGesture");
		secret.Add<SecretGesture>(g => g.ps = secret.Add<ParticleSystem>());

		GameObject explore = Build.Obj("Explore", ui.transform);
		GameObject pad = Build.Obj("DPad", explore.transform, -700f, -350f);
		Build.Box(pad, 300f, 300f);
		look.dPadBackground = pad.Add<UISprite>(s => { s.width = 300; s.height = 300; });
		look.dPadDongle = Build.Obj("Dongle", pad.transform).Add<UISprite>();
		look.GyroButton = Build.MessageButton(explore.transform, "Gyro", mode, "EnableGyro", -700f, -100f);
		UISlider zoom = Build.Slider(explore.transform, "Zoom", 0f, input, "ZoomCamera", 850f, 0f);
		Build.Button(explore.transform, "Home", input, "GoHome", -850f, 450f);
		look.lookAroundPrompt = Panel(explore.transform, "LookAround", "LookAround");

		GameObject tutorial = Panel(ui.transform, "Tutorial", "VRTutorial", true);
		Build.Button(tutorial.transform, "OK", null, null, 0f, -300f).Add<AuthHideShow>(h => h.hide = new[] { tutorial });
		GameObject prompt = Panel(ui.transform, "Unlock", "VRLocked", true);
		Build.Button(prompt.transform, "Buy", unlock, "BuyVRMode", -200f, -300f);
		Build.Button(prompt.transform, "Restore", unlock, "RestorePurchases", 200f, -300f);
		GameObject acquired = Panel(ui.transform, "Unlocked", "VRUnlocked", true);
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

	/// <summary>
	/// The savanna's life: the sky of the hour around the viewer, the terrain for the device, the water
	/// below it, and the creatures' animations (Lion idles; Zebra runs, sped up, in real time and leaves
	/// dust at its hooves; Elephant plays what the scene's animation events ask).
	/// </summary>
	static void Savanna(Transform rig, TapMeBookMode book)
	{
		GameObject sky = Build.Obj("Sky");
		sky.Add<DayNightCycle>(d =>
		{
			d.daySky = Build.Obj("Day", sky.transform);
			d.nightSky = Build.Obj("Night", sky.transform);
			d.twilightSky = Build.Obj("Twilight", sky.transform);
		});
		sky.Add<FollowObject>(f => { f.target = rig; f.followRotation = false; });
		sky.Add<PlayAudio>();

		GameObject terrain = Build.Obj("Terrain");
		TerrainSelector select = terrain.Add<TerrainSelector>(t =>
		{
			t.SuperHighDefinitionObject = Build.Obj("High", terrain.transform).Off();
			t.low = Build.Obj("Low", terrain.transform).Off();
		});
		select.low.Add<Terrain>();
		GameObject water = Build.Obj("Water");
		Build.Mesh(water, "water");
		water.Add<SetTHeight>(h => h.t = select.SuperHighDefinitionObject.Add<Terrain>());
		water.Add<MaterialScroller>(m => m.scrollAmount = new Vector2(0.1f, 0f));
		water.Add<RenderQueue>(r => r.renderQueue = 3000);

		GameObject lion = book.dataNodes[0].gameObject, zebra = book.dataNodes[1].gameObject, elephant = book.dataNodes[2].gameObject;
		lion.Add<Animation>();
		lion.Add<AudioSource>();
		lion.Add<AnimalIdler>(a =>
		{
			a.idleAnims = new[] { "idle", "look" };
			a.roarAnim = "roar";
			a.attackAnim = "attack";
			a.roarSound = Build.Clip("Lion roar");
			a.attackSound = Build.Clip("Lion attack");
		});

		// The run: a hop of 0.5 over a second.
		AnimationCurve hop = new AnimationCurve();
		hop.AddKey(new Keyframe(0f, 0f));
		hop.AddKey(new Keyframe(0.5f, 0.5f));
		hop.AddKey(new Keyframe(1f, 0f));
		AnimationClip run = new AnimationClip { name = "run", legacy = true };
		run.SetCurve(string.Empty, typeof(Transform), "localPosition.y", hop);
		Animation runner = zebra.Add<Animation>();
		runner.AddClip(run, "run");
		zebra.Add<PlayAnim>(p => p.an = runner);
		zebra.Add<SpeedAnim>(a => { a.states = new[] { "run" }; a.speed = new[] { 2f }; });
		zebra.Add<RealtimeAnimation>();
		zebra.Add<AudioSource>(a => { a.clip = Build.Clip("hoofbeat", 0.2f); a.playOnAwake = false; });
		zebra.Add<FootstepParticles>(f =>
		{
			f.ParticlePrefab = Player.BuildAsset(() => Build.Obj("Dust").Add<ParticleSystem>().gameObject);
			f.SpawnTransforms = new[] { Build.Obj("FrontHooves", zebra.transform, 0f, 0f, 1f).transform, Build.Obj("HindHooves", zebra.transform, 0f, 0f, -1f).transform };
			f.PlaySound = true;
		});

		Animation trunk = elephant.Add<Animation>();
		elephant.Add<VRSceneAnim>(a => { a.animal = trunk; a.ps = Build.Obj("Spray", elephant.transform, 0f, 2f).Add<ParticleSystem>(); });
	}

	/// <summary>A panel with its text (inactive until a script shows it); a full-screen one blocks taps to the world behind it.</summary>
	static GameObject Panel(Transform parent, string name, string key, bool fullScreen = false)
	{
		GameObject panel = Build.Obj(name, parent).Off();
		if (fullScreen) Build.Box(panel, 1920f, 1080f);
		Build.Text(panel.transform, "Text", key);
		return panel;
	}

	public static void RegisterAssets() { }
}
