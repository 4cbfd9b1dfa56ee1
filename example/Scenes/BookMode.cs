// The BookMode scene: the AR book. Tracked pages (DataNode) spawn their creature's toy or platter,
// the cover (BookCoverCycle) cycles its prefabs, digital toy pages (DigitalToy) hold toys to focus
// and quiz, toy mode (ToyModeController) walks the page's creature, and a tap on a tracked creature
// opens the shared viewer. The book lies on the table (y 0); the world camera is held 2 above it,
// looking down +Z. Space renders the camera into render.png (SOOPERRENDER); a carousel is laid out by
// MakeCircle's tick.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Vuforia;

public static class BookMode
{
	public static void Scene()
	{
		StartScenes.Persistent();
		GameObject ui = Build.UI();
		Transform u = ui.transform;
		Build.Obj("TrackingBeep").Add<TrackingBeep>(b => b.beep = Build.Clip("beep"));

		GameObject camera = Build.WorldCamera("ARCamera", new Vector3(0f, 2f, 0f)).gameObject;
		MainController main = Build.Obj("MainController").Add<MainController>();
		camera.Add<AudioListener>();
		camera.Add<SOOPERRENDER>();
		main.arCameraController = camera.Add<ARCameraController>(a =>
		{
			a.nightVision = camera.Add<CameraFilterPack_NightVisionFX>(n => n.enabled = false);
			a.arDepth = Build.Obj("ARDepth", camera.transform);
		});
		main.shadowLight = Build.Obj("Light");
		main.shadowLight.Add<Light>();

		// The menus start on; MainController's first Update shows the one that fits.
		main.menu_Pause = Build.Obj("Pause", u);
		Build.Text(main.menu_Pause.transform, "Hint", "PointAtBook").gameObject.Add<CameraDistancePrompt>();
		Build.MessageButton(main.menu_Pause.transform, "Back", main.gameObject, "BackToMenu", -850f, 450f);
		main.menu_Tracking = Build.Obj("Tracking", u);
		Transform tracking = main.menu_Tracking.transform;
		GameObject labels = Build.Toggle(tracking, "Labels", null, null, true, 850f, 300f).gameObject;
		labels.Add<LabelToggleButton>();
		main.resetAnimButton = Build.Button(tracking, "Reset", null, null, 850f, 150f);
		main.resetAnimButton.Add<resetbutton>();
		main.menu_Tracking_CoverArrows = Build.Obj("CoverArrows", tracking);
		Build.Button(main.menu_Tracking_CoverArrows.transform, "Last", main, "LastCover", -850f, 0f);
		Build.Button(main.menu_Tracking_CoverArrows.transform, "Next", main, "NextCover", 850f, 0f);
		main.menu_DigitalToy = Build.Obj("DigitalToy", u);
		main.LanguageValidation = Purchases.LanguageUnlock(u, "LanguageValidation").Off();
		main.LanguageValidation.Add<BlockARWhileActive>();
		Purchases.Store(u);

		TapMeBookMode tapMe = Build.Obj("TapMeBookMode").Add<TapMeBookMode>();
		tapMe.coverTapMe = Build.Text(main.menu_Tracking_CoverArrows.transform, "TapMe", "TapMe", 0f, 400f).gameObject;
		tapMe.coverTapMePuzzle = Build.Obj("TapMePuzzle", main.menu_Tracking_CoverArrows.transform, 0f, 350f);
		tapMe.bookTapMes = new[] { Build.Text(tracking, "TapMe", "TapMe", 0f, 400f).gameObject };
		// Book order.
		tapMe.dataNodes = new List<DataNode>
		{
			Page("Lion", DataNode.FirstItem.Model, -2.5f),
			Page("Zebra", DataNode.FirstItem.Scene, 2.5f),
			Page("Elephant", DataNode.FirstItem.Model, 0f)
		};
		GameObject cover = Target("Cover", 0f, 2f, false);
		// While the cover is tracked, its hint's hand hops between two spots.
		Transform coverTapMe = Build.Obj("Cover_TapMe", cover.transform).transform;
		coverTapMe.gameObject.Add<TapMeCycler>(c =>
		{
			c.tapMe = Build.Obj("Hand", coverTapMe);
			c.tapTargets = new[] { Build.Obj("Left", coverTapMe, -0.5f).transform, Build.Obj("Right", coverTapMe, 0.5f).transform };
		});
		cover.Add<BookCoverCycle>(c =>
		{
			c.PrefabCycles = new[] { "Lion - Page - Toy", "Zebra - Page - Platter", "Elephant - Page - Toy" };
			c.scale = 0.08f;
		});
		tapMe.digitalToyTapMes = new[] { Toy("Lion", -2.5f), Toy("Elephant", 2.5f) };

		main.menu_Viewer = ViewerScene.Create(u, tapMe).gameObject;
		// The creatures' stands, laid out on a helix (in name order) by the tick.
		GameObject carousel = Build.Obj("Carousel", null, 0f, 0f, 8f);
		foreach (string title in Creatures.Titles) Build.Obj(title, carousel.transform);
		carousel.Add<MakeCircle>(m => m.makeCircle = true);
		DigitalToyMenu(main.menu_DigitalToy);
		main.toyModeController = ToyModeUI(u, main);
	}

	public static void RegisterAssets() { }

	/// <summary>An image target 8 ahead; a page's collider is off until the page is tracked.</summary>
	static GameObject Target(string name, float x, float y, bool page = true)
	{
		GameObject go = Build.Obj(name, null, x, y, 8f);
		go.Add<TrackableBehaviour>(t => t.mTrackableName = name);
		if (page) Build.Box(go, 2f, 1.5f, 0.1f).enabled = false;
		return go;
	}

	/// <summary>A page: its creature's node (names, sounds, video) and the TapMe hint shown while it is tracked.</summary>
	static DataNode Page(string title, DataNode.FirstItem first, float x)
	{
		GameObject page = Target(title, x, 0f);
		Build.Mesh(Build.Obj("TapMe", page.transform, 0f, 0.5f));
		return page.Add<DataNode>(d =>
		{
			d.startWith = first;
			d.title = title;
			d.hasSkeleton = true;
			d.videoName = title;
			d.nameAudio = Build.Clip(title + " name");
			d.audioFunFact = Build.Clip(title + " fun fact", 5f);
		});
	}

	/// <summary>A digital toy page: the creature under Child, its chamber (lid and floor) and the TapMe hint, which it returns.</summary>
	static GameObject Toy(string title, float x)
	{
		GameObject page = Target(title + "Toy", x, 3.5f);
		Creatures.Animal(title + " toy").transform.SetParent(Build.Obj("Child", page.transform).transform, false);
		// The chamber (where DigitalToy puts the creature) stays off until the page is tracked.
		GameObject chamber = Build.Obj("CullChamber", page.transform).Off();
		Build.Mesh(Build.Obj("innerLid", chamber.transform));
		Build.Mesh(Build.Obj("innerFloor", chamber.transform));
		GameObject hint = Build.Obj("TapMe", page.transform, 0f, 0.5f);
		Build.Mesh(hint).enabled = false;
		page.Add<DigitalToy>(d =>
		{
			d.name = title;
			d.roarSound = Build.Clip(title + " roar");
			d.attackSound = Build.Clip(title + " attack");
		});
		return hint;
	}

	/// <summary>
	/// UI/DigitalToy: the toy name, the solo buttons (animations and Show All), the prompt to find
	/// the focused toy, the quiz's locks and the quiz panel; the ground that a focused toy stands on.
	/// </summary>
	static void DigitalToyMenu(GameObject menu)
	{
		Transform m = menu.transform;
		menu.Add<AudioSource>();
		DigitalToyUI dt = menu.Add<DigitalToyUI>(d =>
		{
			d.audioUp = Build.Clip("toy up");
			d.audioDown = Build.Clip("toy down");
		});
		dt.selectedToyLabel = Build.Label(m, "Selected", "", 0f, 450f);
		dt.ground = Build.Obj("Ground");
		Build.Mesh(dt.ground, "ground");
		dt.soloUI = Build.Obj("Solo", m);
		string[] clips = { "attack", "roar", "idle", "run" };
		for (int i = 0; i < clips.Length; i++)
		{
			string clip = clips[i];
			Build.Button(dt.soloUI.transform, clip, null, null, -450f + 300f * i, -450f).Add<DigitalToyButton>(b =>
			{
				b.clipName = clip;
				b.planeScroll = clip == "run" ? new Vector2(0f, 1f) : Vector2.zero;
			});
		}
		Build.Button(dt.soloUI.transform, "ShowAll", dt, "ShowAllCreatures", 850f, -450f);
		dt.focusUI = Build.Obj("Focus", m);
		dt.focusHereText = Build.Label(dt.focusUI.transform, "Text", "", 0f, 300f);

		for (int i = 0; i < 3; i++)
		{
			int index = i;
			GameObject lockButton = Build.Button(m, "Lock" + i, null, null, 850f, 300f - 150f * i);
			Build.Obj("Icon", lockButton.transform).Add<UISprite>();
			lockButton.Add<DTLock>(l => l.questionIndex = index);
		}

		DTQuestions quiz = Build.Obj("Quiz", m).Add<DTQuestions>();
		Transform content = Build.Obj("Content", quiz.transform).transform;
		quiz.questionLabel = Build.Label(content, "Question", "", 0f, 300f);
		quiz.answers = new DTAnswer[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject answer = Build.Button(content, "A" + i, null, null, 0f, 150f - 120f * i, 800);
			Build.Label(answer.transform, "Label");
			GameObject done = Build.Obj("Done", answer.transform).Off();
			done.Add<UISprite>();
			quiz.answers[i] = answer.Add<DTAnswer>(a =>
			{
				a.done = done;
				a.winSound = Build.Clip("right answer");
				a.badSound = Build.Clip("wrong answer");
			});
		}
		quiz.hintPanel = Build.Obj("Hint", content, 0f, -350f).Off();
		quiz.hintLabel = Build.Label(quiz.hintPanel.transform, "Label");
		Build.Button(quiz.hintPanel.transform, "OK", null, null, 400f, 0f).Add<HideShow>(h => h.HideThese = new[] { quiz.hintPanel });
		quiz.winPanel = Build.Obj("Win", quiz.transform).Add<UIPanel>();
		Build.Text(quiz.winPanel.transform, "Text", "DTWin");
	}

	/// <summary>
	/// UI/ToyMode: the on and off toggles, the roar, attack and feed buttons with the joystick, and
	/// the creatures (named after the page titles) under ToyParent, with the foods they are thrown.
	/// </summary>
	static ToyModeController ToyModeUI(Transform ui, MainController main)
	{
		GameObject go = Build.Obj("ToyMode", ui);
		ToyModeController toys = go.Add<ToyModeController>(t => t.mainController = main);
		toys.toyModeToggleParent = Build.Obj("Toggles", go.transform);
		toys.toyModeOn = ToyToggle(toys, "On", -850f);
		toys.toyModeOff = ToyToggle(toys, "Off", -700f);
		toys.roarAttackButtons = Build.Obj("Actions", go.transform);
		Transform actions = toys.roarAttackButtons.transform;
		Build.Button(actions, "Roar", toys, "RoarButton", 850f, -150f);
		Build.Button(actions, "Attack", toys, "AttackButton", 850f, -300f);
		Build.Button(actions, "Feed", toys, "FeedAnimal", 850f, -450f);
		ViewerScene.Joystick(actions, "Joystick");
		toys.carnivoreFood = Player.BuildAsset(() => Food("Meat"));
		toys.herbivoreFood = Player.BuildAsset(() => Food("Leaves"));

		toys.toyParent = Build.Obj("ToyParent");
		toys.toys = new ToyModeActions[Creatures.Titles.Length];
		for (int i = 0; i < Creatures.Titles.Length; i++)
		{
			string title = Creatures.Titles[i];
			GameObject creature = Creatures.Animal(title);
			creature.transform.SetParent(toys.toyParent.transform, false);
			creature.Add<NavMeshAgent>();
			toys.toys[i] = creature.Add<ToyModeActions>(a =>
			{
				a.toyController = toys;
				a.carnivore = title == "Lion";
				a.roarSound = Build.Clip(title + " roar");
				a.attackSound = Build.Clip(title + " attack");
				a.idleAnimation = "idle";
				a.walkAnimation = "walk";
				a.attackAnimation = "attack";
				a.roarAnimation = "roar";
				a.eatAnimation = "eat";
			});
		}
		return toys;
	}

	/// <summary>A toy mode toggle; its button tells ToggleToyMode which of the two was pressed.</summary>
	static UIToggle ToyToggle(ToyModeController toys, string name, float x)
	{
		UIToggle t = Build.Toggle(toys.toyModeToggleParent.transform, name, null, null, name == "Off", x, 450f);
		t.gameObject.Add<UIButton>().onClick.Add(new EventDelegate(toys, "ToggleToyMode"));
		return t;
	}

	/// <summary>A food template: its particles come on while the creature eats.</summary>
	static GameObject Food(string name)
	{
		GameObject food = Build.Obj(name);
		Build.Mesh(food);
		Build.Obj("Particles", food.transform).Off().Add<ParticleSystem>();
		return food;
	}
}
