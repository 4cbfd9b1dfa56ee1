// The scenes of start-up and the menu: the first scene (LoadNextScene), the preloader with its
// language picker, the landing menu with its options and purchases, and the memory dump scenes that
// lie between the modes.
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

	/// <summary>The landing menu: About and Main panels, the four modes, the options and the language unlock.</summary>
	public static void Landing()
	{
		Persistent();
		GameObject ui = Build.UI();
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
		GameObject main = Build.Obj("Main", panels.transform, -1920f, 0f);
		Build.Button(main.transform, "About", landing, "ShowAbout", -700f, 400f);
		Build.Button(main.transform, "Book", landing, "StartBookMode", -450f, 0f);
		Build.Button(main.transform, "Toy", landing, "StartToyMode", -150f, 0f);
		Build.Button(main.transform, "VR", landing, "StartVRMode", 150f, 0f);
		Build.Button(main.transform, "Game", landing, "StartGameMode", 450f, 0f);

		landing.loadingScreenToggle = Build.Obj("LoadingScreen", ui.transform);
		Build.Text(landing.loadingScreenToggle.transform, "Title", "Loading");
		landing.progressBarBook = new[] { Build.Slider(landing.loadingScreenToggle.transform, "Progress", 0f, null, null, 0f, -200f) };
		landing.tapBlocker = Build.Obj("TapBlocker", ui.transform).Off();
		Build.Box(landing.tapBlocker, 1920f, 1080f);

		GameObject unlock = Purchases.LanguageUnlock(ui.transform, "LanguageUnlock").Off();
		Options(ui.transform, unlock);
		Purchases.Store(ui.transform);
	}

	/// <summary>The options panel: shadows, music, answered questions, language, its unlock, support and the web pages.</summary>
	static void Options(Transform ui, GameObject languageUnlock)
	{
		GameObject panel = Build.Obj("Options", ui, 700f, 0f).Off();
		Options options = panel.Add<Options>();
		Build.Text(panel.transform, "Title", "Options", 0f, 400f);
		GameObject shadows = Build.Button(panel.transform, "Shadows", options, "ToggleShadows", 0f, 300f);
		options.shadowsCheck = Build.Obj("Check", shadows.transform).Add<UISprite>();
		GameObject music = Build.Button(panel.transform, "Music", options, "ToggleMusic", 0f, 200f);
		options.musicCheck = Build.Obj("Check", music.transform).Add<UISprite>();
		options.questionCountLabel = Build.Label(panel.transform, "AnsweredNumber", "", 0f, 100f);
		Build.Button(panel.transform, "ResetQuestions", options, "ResetQuestionCount", 0f, 0f);
		Build.Button(panel.transform, "Language", options, "LoadLanguageScene", 0f, -100f);
		Build.Button(panel.transform, "Support", options, "SupportEmail", 0f, -200f);
		options.versionLabel = Build.Label(panel.transform, "Version", "1.0", 0f, -450f);
		Build.Button(panel.transform, "Contact", null, null, -300f, -300f).Add<EmailOnClick>();
		Build.Button(panel.transform, "Website", null, null, 0f, -300f).Add<OpenURLOnTap>(o => o.url = "http://toys.example");
		Build.Button(panel.transform, "Shop", null, null, 300f, -300f).Add<inlineURL>();
		Build.Button(panel.transform, "UnlockLanguages", null, null, 300f, 0f).Add<AuthHideShow>(h => h.show = new[] { languageUnlock });
		Build.Button(ui, "OpenOptions", null, null, 850f, 450f).Add<AuthHideShow>(h => h.show = new[] { panel });
		Build.Button(panel.transform, "Close", null, null, 0f, -400f).Add<AuthHideShow>(h => h.hide = new[] { panel });
	}

	/// <summary>Frees what the last mode left and loads the scene it leads back to; its blank UI has the UI camera.</summary>
	public static void MemoryDump(string next)
	{
		Build.UI();
		Build.Obj("MemoryDump").Add<MemoryDumpScene>(m => m.mainSceneName = next);
	}
}
