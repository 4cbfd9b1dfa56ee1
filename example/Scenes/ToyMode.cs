// The ToyMode scene: toy cards that spawn their creature's platter, a toy platform whose labels pop in
// and whose x-ray shows its skeleton, a simple tracker, and the shared creature viewer. The AR camera
// comes first, as ToySceneController reads ARCameraController.i when it wakes.
using StandIn;
using UnityEngine;
using Vuforia;

public static class ToyMode
{
	public static void Scene()
	{
		StartScenes.Persistent();
		GameObject cam = Build.WorldCamera("ARCamera", Vector3.zero).gameObject;
		cam.Add<AudioListener>();
		cam.Add<ARCameraController>(a =>
		{
			a.nightVision = cam.Add<CameraFilterPack_NightVisionFX>(n => n.enabled = false);
			a.arDepth = Build.Obj("ARDepth", cam.transform);
		});

		GameObject ui = Build.UI();
		GameObject go = Build.Obj("ToySceneController");
		ToySceneController c = go.Add<ToySceneController>(x =>
		{
			x.mainMenuScene = "Landing";
			x.uiCam = ui.transform.Find("Camera").GetComponent<Camera>();
		});
		c.pauseScreen = Build.Obj("Pause", ui.transform);
		c.pauseScreenChildToggle = Build.Obj("Content", c.pauseScreen.transform);
		Build.Text(c.pauseScreenChildToggle.transform, "Hint", "ToyPause");
		c.guiScreen = Build.Obj("GUI", ui.transform).Off();
		c.guiScreenChildToggle = Build.Obj("Content", c.guiScreen.transform);
		Transform gui = c.guiScreenChildToggle.transform;
		c.toyModeXrayToggle = Build.Toggle(gui, "XRay", c, "ToggleXRayMode", false, 850f, 300f);
		c.toyModeXrayLabelsToggle = Build.Toggle(gui, "XRayLabels", c, "ToggleXRayLabels", false, 850f, 150f);
		c.toyModeXrayLabelsToggle.gameObject.SetActive(false);
		c.resetAnimationButton = Build.Button(gui, "ResetAnimation", c, "ResetAnimation", 850f, -300f).Off();
		Build.Button(ui.transform, "Back", c, "BackToMenu", -850f, -450f);

		// The tutorial is up at the start; its Close and the GUI's Help switch it and let the
		// controller look at the tracked set again.
		c.tutorialScreen = Build.Obj("Tutorial", ui.transform);
		Build.Text(c.tutorialScreen.transform, "Text", "ToyTutorial");
		Build.Button(c.tutorialScreen.transform, "Close", c, "UpdateTrackingAfterTutorial", 0f, -400f).Add<HideShow>(h => h.HideThese = new[] { c.tutorialScreen });
		Build.Button(gui, "Help", c, "UpdateTrackingAfterTutorial", 850f, 450f).Add<HideShow>(h => h.ShowThese = new[] { c.tutorialScreen });

		c.LanguageValidation = Purchases.LanguageUnlock(ui.transform, "LanguageValidation").Off();
		Purchases.Store(ui.transform);

		// The viewer's next and last step through the scene's nodes.
		TapMeBookMode book = go.Add<TapMeBookMode>(t => t.dataNodesOnly = true);
		ViewerScene.Create(ui.transform, book);

		Card(c, book, "Lion", -3f, 0f);
		Card(c, book, "Elephant", 0f, -2f);
		Platform(c, book, "Zebra", new[] { "Stripes", "Hooves" });

		GameObject poster = Target("Poster", 0f, 2f);
		poster.Add<ToyModeSimpleTracker>();
		Build.Mesh(Build.Obj("Picture", poster.transform)).enabled = false;
		Build.Obj("Caption", poster.transform).Add<Canvas>(v => v.enabled = false);
	}

	public static void RegisterAssets() { }

	/// <summary>An image target where the AR camera sees it, its collider off until it is found.</summary>
	static GameObject Target(string name, float x, float y)
	{
		GameObject go = Build.Obj(name, null, x, y, 10f);
		go.Add<TrackableBehaviour>(t => t.mTrackableName = name);
		Build.Box(go, 1.5f, 1.5f, 0.1f).enabled = false;
		return go;
	}

	/// <summary>The creature's node for the viewer, on a child (not on the target, whose tracking it would take).</summary>
	static DataNode Node(GameObject target, TapMeBookMode book, string title)
	{
		DataNode node = Build.Obj("DataNode", target.transform).Add<DataNode>(d =>
		{
			d.title = title;
			d.hasSkeleton = true;
			d.nameAudio = Build.Clip(title + " name");
			d.audioFunFact = Build.Clip(title + " fun fact", 5f);
		});
		book.dataNodes.Add(node);
		return node;
	}

	/// <summary>A card: TapMe with its hint child, the Platter that holds the spawned platter, its node.</summary>
	static void Card(ToySceneController c, TapMeBookMode book, string title, float x, float y)
	{
		GameObject go = Target(title + "Card", x, y);
		GameObject tapMe = Build.Obj("TapMe", go.transform, 0f, 1f).Off();
		Build.Mesh(Build.Obj("Hint", tapMe.transform));
		Build.Obj("Platter", go.transform);
		go.Add<ToySceneCard>(t => { t.toySceneController = c; t.myDataNode = Node(go, book, title); });
	}

	/// <summary>
	/// A platform: its toy, the labels (LabelFlair pops Labels/* in at Pivots/*, paired by name, with a
	/// sparkle and a sound each), the skeleton for x-ray, the crate template and TapMe.
	/// </summary>
	static void Platform(ToySceneController c, TapMeBookMode book, string title, string[] parts)
	{
		GameObject go = Target(title + "Platform", 3f, 0f);
		GameObject toy = Build.Obj("Toy", go.transform).Off();
		Build.Mesh(toy);
		GameObject flair = Build.Obj("Flair", go.transform);
		flair.Add<AudioSource>(a => { a.clip = Build.Clip("label pop", 0.1f); a.playOnAwake = false; });
		flair.Add<LabelFlair>(f => f.labelParticle = Player.BuildAsset(() => Build.Obj("LabelSparkle").Add<ParticleSystem>().gameObject));
		Transform labels = Build.Obj("Labels", flair.transform).transform, pivots = Build.Obj("Pivots", flair.transform).transform;
		for (int i = 0; i < parts.Length; i++)
		{
			Build.Label(labels, parts[i], parts[i], i - 0.5f, 1f);
			Build.Obj(parts[i], pivots, i - 0.5f, 1f);
		}
		GameObject skeleton = Build.Obj("Skeleton", go.transform).Off();
		Build.Mesh(skeleton);
		GameObject tapMe = Build.Obj("TapMe", go.transform, 0f, 1.5f).Off();
		Build.Mesh(tapMe);
		go.Add<ToySceneToyPlatform>(p =>
		{
			p.toySceneController = c;
			p.myDataNode = Node(go, book, title);
			p.myToy = toy;
			p.labelsObject = flair;
			p.skeletonObject = skeleton;
			p.myLabelsCratePrefab = Build.Obj("Breakable Crate", go.transform).Off();
			p.myTapMe = tapMe;
		});
	}
}
