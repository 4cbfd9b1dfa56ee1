// The scenes of start-up and the menu: the first scene (LoadNextScene), the preloader with its
// language picker, the landing menu with its options and purchases, and the memory dump scenes that
// lie between the modes.
using System.Linq;
using UnityEngine;

public static class StartScenes
{
	/// <summary>Build index 0: checks the memory and loads index 1.</summary>
	public static void Start()
	{
		Build.Obj("Loader").Add<LoadNextScene>();
	}

	/// <summary>
	/// The objects that live on across scenes, one each (each keeps the first copy): the language
	/// table, the music and the language shortcut (two two-finger taps open it).
	/// </summary>
	public static void Persistent()
	{
		Build.Languages();
		// AppMusic wakes first, so a second copy is gone before its music would start.
		GameObject music = Build.Obj("AppMusic");
		AppMusic app = music.Add<AppMusic>();
		app.musicSouce = music.Add<AudioSource>(a => { a.clip = app.mainMusic = Build.Clip("main music", 120f); a.loop = true; a.volume = 0.8f; });
		app.soundSource = music.Add<AudioSource>(a => a.playOnAwake = false);

		GameObject shortcut = Build.Obj("LanguageShortcut");
		shortcut.layer = Build.UILayer;
		LanguageShortcut ls = shortcut.Add<LanguageShortcut>();
		ls.toggle = Build.Obj("Picker", shortcut.transform);
		Build.Button(ls.toggle.transform, "BTN_English", ls, "SelectLanguage", -150f, 0f);
		Build.Button(ls.toggle.transform, "BTN_German", ls, "SelectLanguage", 150f, 0f);
	}

	/// <summary>
	/// The preloader: mirrors the language loader's progress, waits for the tracker data sets to be
	/// copied, then sets the saved language and goes to Landing, or shows the language picker.
	/// </summary>
	public static void Preload()
	{
		Persistent();
		GameObject ui = Build.UI();
		GameObject copy = Build.Obj("TrackerDataSets");
		CopyTrackerDataSets sets = copy.Add<CopyTrackerDataSets>(c => c.trackerSetNames = new[] { "ARBook" });

		PreloaderScene pre = Build.Obj("Preloader").Add<PreloaderScene>();
		pre.copyDataSets = sets;
		pre.loadingBar = Build.Obj("LoadingBar", ui.transform, 0f, -300f);
		pre.progressLabel = Build.Label(pre.loadingBar.transform, "Progress");
		pre.progressBar = Build.Slider(pre.loadingBar.transform, "Bar", 0f);

		pre.languageSelection = Build.Obj("Languages", ui.transform).Off();
		Build.Text(pre.languageSelection.transform, "Title", "ChooseLanguage", 0f, 300f);
		Build.Button(pre.languageSelection.transform, "Next", pre, "NextScene", 0f, -400f);

		// The row template: PreloaderScene clones it per language, 70 apart, and finds the language
		// again by the row's name ("lang_" + language) when the UI camera's ray hits its collider.
		GameObject row = Build.Obj("Option", pre.languageSelection.transform, 0f, 500f);
		Build.Box(row, 600f, 60f);
		Build.Label(row.transform, "Label");
		Build.Obj("Flag", row.transform, -250f, 0f).Add<UITexture>();
		Build.Obj("Check", row.transform, 250f, 0f).Add<UISprite>();
		pre.languageOption = row.Off();
	}

	/// <summary>
	/// The landing menu: a backdrop as wide as the screen, the logo for each orientation, the About
	/// panel (cover and page preview in the current language, a drifting cloud), the Main panel with
	/// the four modes (Book and Toy pulse until one is clicked), the loading screen with a fun fact,
	/// the options and the language unlock (the screen dims behind it).
	/// </summary>
	public static void Landing()
	{
		Persistent();
		GameObject ui = Build.UI();
		// ScaleGraphic makes the backdrop's x scale the screen's width in UI units.
		Build.Obj("Backdrop", ui.transform, 0f, 0f, 100f).Add<ScaleGraphic>();
		GameObject logo = Build.Obj("Logo", ui.transform, 0f, 450f);
		logo.Add<OrientationChangeGameObjects>(o =>
		{
			o.horizontalObject = new[] { Build.Obj("Landscape", logo.transform) };
			o.verticalObject = new[] { Build.Obj("Portrait", logo.transform) };
		});
		GameObject panels = Build.Obj("Panels", ui.transform);
		LandingScreen landing = panels.Add<LandingScreen>(l =>
		{
			l.BookModeSceneName = "BookMode";
			l.ToyModeSceneName = "ToyMode";
			l.VRModeSceneName = "VRMode";
			l.GameModeSceneName = "PenMode";
		});
		landing.panels = panels.Add<PositionByScreen>(p => { p.positionByX = 1f; p.setY = false; });

		GameObject about = Build.Obj("About", panels.transform, 0f, 0f);
		Build.Text(about.transform, "Title", "About", 0f, 400f);
		Build.Button(about.transform, "Main", landing, "ShowMain", 0f, -400f);
		about.Add<SocialController>();
		// The cover art for the current language: LanguageTexture swaps "AboutCover" for "AboutCover-<language>".
		Build.Obj("Cover", about.transform, -500f, 0f).Add<UITexture>(t => t.mainTexture = Build.Picture("AboutCover")).gameObject.Add<LanguageTexture>();
		Pages(about.transform);
		GameObject cloud = Build.Obj("Cloud", about.transform, 0f, 300f);
		cloud.Add<PositionByScreen>(p => p.setY = false);
		cloud.Add<TweenPositionByScreen>(t => { t.minX = -0.4f; t.maxX = 0.4f; t.speed = 0.1f; });
		GameObject main = Build.Obj("Main", panels.transform, -1920f, 0f);
		Build.Button(main.transform, "About", landing, "ShowAbout", -700f, 400f);
		PulsingButton book = Build.Button(main.transform, "Book", landing, "StartBookMode", -450f, 0f).Add<PulsingButton>(p => p.pulseColor = true);
		book.sisterButton = Build.Button(main.transform, "Toy", landing, "StartToyMode", -150f, 0f).Add<PulsingButton>(p => { p.pulseColor = true; p.sisterButton = book; });
		Build.Button(main.transform, "VR", landing, "StartVRMode", 150f, 0f);
		Build.Button(main.transform, "Game", landing, "StartGameMode", 450f, 0f);

		GameObject loading = landing.loadingScreenToggle = Build.Obj("LoadingScreen", ui.transform);
		Build.Text(loading.transform, "Title", "Loading");
		landing.progressBarBook = new[] { Build.Slider(loading.transform, "Progress", 0f, null, null, 0f, -200f) };
		Build.Obj("Spinner", loading.transform, 0f, -300f).Add<UISprite>().gameObject.Add<Filltweener>();
		UILabel fact = Build.Label(loading.transform, "FunFact", "", 0f, 200f);
		Build.Label(fact.transform, "Shadow", "", 2f, -2f).gameObject.Add<MatchLabelValue>(m => m.targetLabel = fact);
		loading.Add<FunFactRandomizer>(f =>
		{
			f.funFactLabel = fact;
			f.funFacts = new[] { "A lion's roar can be heard 8 km away.", "No two zebras have the same stripes.", "An elephant's trunk has about 40,000 muscles." };
		});
		landing.tapBlocker = Build.Obj("TapBlocker", ui.transform).Off();
		Build.Box(landing.tapBlocker, 1920f, 1080f);

		GameObject unlock = Purchases.LanguageUnlock(ui.transform, "LanguageUnlock").Off();
		// A code check cut short by closing the panel leaves its input block up; opening the panel clears it.
		unlock.Add<ToggleChildrenOnEnable>(t => t.toggleOff = new[] { unlock.GetComponent<AuthCheck>().inputBlock });
		unlock.Add<EnableOtherOnEnable>(e => e.targetToEnable = Build.Obj("Dim", ui.transform).Off());
		Options(ui.transform, unlock);
		Purchases.Store(ui.transform);
	}

	/// <summary>The book's page preview: the toggles Page0…Page3 show that page in the current language; page 3 comes first.</summary>
	static void Pages(Transform about)
	{
		GameObject go = Build.Obj("Pages", about, 500f, 0f);
		PagePreview preview = go.Add<PagePreview>(p =>
		{
			p.pages = Enumerable.Range(0, 4).Select(i => Build.Picture("page" + i + " English")).ToArray();
			p.pages_German = Enumerable.Range(0, 4).Select(i => Build.Picture("page" + i + " German")).ToArray();
		});
		preview.pagePreview = Build.Mesh(Build.Obj("Preview", go.transform));
		preview.pagePreview.gameObject.Add<AnimationPreview>();
		for (int i = 0; i < 4; i++) Build.Toggle(go.transform, "Page" + i, preview, "ChangePage", false, -150f + 100f * i, -250f);
	}

	/// <summary>
	/// The options panel (its opener hides while it is up): shadows, music, answered questions,
	/// language with its flag, its unlock, support and the web pages (the shop in English only); Back
	/// closes the options or the unlock, whichever was opened last.
	/// </summary>
	static void Options(Transform ui, GameObject languageUnlock)
	{
		GameObject panel = Build.Obj("Options", ui, 700f, 0f).Off();
		Options options = panel.Add<Options>();
		// The panel scrolls (send UI/Options Scroll DELTA) and starts at the top again each time it opens.
		panel.Add<UIScrollView>();
		panel.Add<ResetPositionOnEnable>();
		Build.Text(panel.transform, "Title", "Options", 0f, 400f);
		GameObject shadows = Build.Button(panel.transform, "Shadows", options, "ToggleShadows", 0f, 300f);
		options.shadowsCheck = Build.Obj("Check", shadows.transform).Add<UISprite>();
		GameObject music = Build.Button(panel.transform, "Music", options, "ToggleMusic", 0f, 200f);
		options.musicCheck = Build.Obj("Check", music.transform).Add<UISprite>();
		options.questionCountLabel = Build.Label(panel.transform, "AnsweredNumber", "", 0f, 100f);
		Build.Button(panel.transform, "ResetQuestions", options, "ResetQuestionCount", 0f, 0f);
		Build.Obj("Flag", Build.Button(panel.transform, "Language", options, "LoadLanguageScene", 0f, -100f).transform).Add<UITexture>().gameObject.Add<LoadCurrentFlagTexture>();
		Build.Button(panel.transform, "Support", options, "SupportEmail", 0f, -200f);
		options.versionLabel = Build.Label(panel.transform, "Version", "1.0", 0f, -450f);
		Build.Button(panel.transform, "Contact", null, null, -300f, -300f).Add<EmailOnClick>();
		Build.Button(panel.transform, "Website", null, null, 0f, -300f).Add<OpenURLOnTap>(o => o.url = "http://toys.example");
		Build.Button(panel.transform, "Shop", null, null, 300f, -300f).Add<inlineURL>().gameObject.Add<HideNonEnglish>();
		// Back closes the panel that was opened last: each opener hands it its list.
		HideShow back = Build.Button(ui, "Back", null, null, -850f, 450f).Add<HideShow>();
		GameObject unlock = Build.Button(panel.transform, "UnlockLanguages", null, null, 300f, 0f);
		unlock.Add<SetHideShowValues>(v => { v.targetHideShow = back; v.HideThese = new[] { languageUnlock }; });
		unlock.Add<AuthHideShow>(h => h.show = new[] { languageUnlock });
		GameObject open = Build.Button(ui, "OpenOptions", null, null, 850f, 450f);
		open.Add<SetHideShowValues>(v => { v.targetHideShow = back; v.HideThese = new[] { panel }; });
		open.Add<AuthHideShow>(h => h.show = new[] { panel });
		panel.Add<DisableOtherOnEnable>(d => d.targetToDisable = open);
		Build.Button(panel.transform, "Close", null, null, 0f, -400f).Add<AuthHideShow>(h => h.hide = new[] { panel });
	}

	/// <summary>Frees what the last mode left and loads the scene it leads back to; its blank UI has the UI camera.</summary>
	public static void MemoryDump(string next)
	{
		Build.UI();
		Build.Obj("MemoryDump").Add<MemoryDumpScene>(m => m.mainSceneName = next);
	}
}
