/*
 * Drives the BookMode scene through a Session with text commands: found and lost for image
 * targets, and tap, click, drag, pinch and wait. It then checks the objects, texts, sounds and
 * saved values that follow. Each test opens its own session from Book. German builds on Book by
 * choosing German in the language picker, which leaves pages locked. State is read back through
 * IsActive, Call, Component and the text of Show, so the asserted strings depend on that text's
 * format.
 */
using System.IO;
using Xunit;

/// <summary>The book: tracked pages, the cover, the language lock and the creature viewer, as the example builds them.</summary>
public class BookModeTests
{
	/// <summary>
	/// These are hierarchy paths for Show and IsActive: the Lion page's spawned toy clone, and the
	/// prefixes of the viewer's info panels and of the pivot that holds the viewer's models.
	/// </summary>
	const string LionToy = "Lion/Lion - Page - Toy(Clone)", Info = "UI/Viewer/InfoPanels/", Pivot = "UI/Viewer/Pivot/";

	/// <summary>The scene with its language table loaded.</summary>
	public static Session Book()
	{
		Session s = new Session("BookMode");
		s.Run("wait 3");
		return s;
	}

	[Fact]
	public void FoundPagesSpawnTheirCreaturesWhileMenusAndResetFollowTracking()
	{
		using (Session s = Book())
		{
			// Before any page is found the pause menu shows. The first found page swaps it for the
			// tracking UI, and Reset stays hidden until a toy has been moved.
			Assert.True(s.IsActive("UI/Pause"));
			string found = s.Run("found Lion");
			Assert.Contains("[sound] beep", found);
			Assert.Contains("Lion - Page - Toy", found);
			Assert.Contains("scale=(0.1, 0.1, 0.1)", s.Show(LionToy));
			Assert.True(s.IsActive("Lion/TapMe"));
			Assert.False(s.IsActive("UI/Pause"));
			Assert.True(s.IsActive("UI/Tracking"));
			Assert.False(s.IsActive("UI/Tracking/Reset"));
			Assert.Equal("true", s.Call("UnityEngine.PlayerPrefs", "GetString", "unlockedByScanning"));

			// Dragging 200 pixels turns the Lion toy about its vertical axis, and a pinch of 1000
			// doubles its scale from 0.1 to 0.2. Reset then restores rotation zero and scale 0.1,
			// and it replaces Zebra's platter with a new clone, which NotSame checks by reference.
			s.Run("found Zebra", "drag Lion 200 0", "pinch 1000");
			Assert.True(s.IsActive("UI/Tracking/Reset"));
			Assert.Contains("rot=(0.0, 288.4, 0.0) scale=(0.2, 0.2, 0.2)", s.Show(LionToy));
			object platter = s.Call("Host", "Find", "Zebra/Zebra - Page - Platter(Clone)");
			s.Run("click UI/Tracking/Reset");
			Assert.Contains("rot=(-0.0, 0.0, 0.0) scale=(0.1, 0.1, 0.1)", s.Show(LionToy));
			Assert.NotSame(platter, s.Call("Host", "Find", "Zebra/Zebra - Page - Platter(Clone)"));

			// A tap on empty screen space produces no output.
			Assert.Equal("", s.Run("tap 960 900"));

			// A page that starts with its video spawns nothing, but is tracked and opens the viewer.
			((dynamic)s.Component("Elephant", "DataNode")).startWith = (dynamic)System.Enum.Parse(s.Type("DataNode+FirstItem"), "Video");
			Assert.DoesNotContain("error", s.Run("found Elephant"));
			Assert.Contains("[sound] Elephant name", s.Run("tap Elephant"));
		}
	}

	[Fact]
	public void ALostPageHidesItsCreatureForReuseAndAnotherPageReplacesIt()
	{
		using (Session s = Book())
		{
			// A lost page keeps its clone, only hidden, so finding Lion again prints no new spawn.
			// Finding another page then destroys the Lion clone.
			s.Run("found Lion", "lost Lion");
			Assert.Contains(LionToy + ": active hidden", s.Show(LionToy));
			Assert.False(s.IsActive("Lion/TapMe"));
			Assert.True(s.IsActive("UI/Pause"));
			Assert.DoesNotContain("Lion - Page - Toy", s.Run("found Lion"));
			Assert.Contains(LionToy + ": active visible", s.Show(LionToy));
			Assert.Contains("Elephant - Page - Toy", s.Run("found Elephant"));
			Assert.Contains("no object at " + LionToy, s.Show(LionToy));

			// Found again while toy mode hid it: it shows once toy mode is off.
			s.Run("lost Elephant", "click UI/ToyMode/Toggles/On", "found Elephant", "click UI/ToyMode/Toggles/Off");
			Assert.Contains(": active visible", s.Show("Elephant/Elephant - Page - Toy(Clone)"));
		}
	}

	[Fact]
	public void TheCoverShowsItsFirstPrefabCyclesOnATapAndIsTornDownWhenLost()
	{
		using (Session s = Book())
		{
			// The cover starts on the Lion toy. A tap cycles to the Zebra platter, removes the
			// Lion clone, hides the arrows' prompt and shows Reset.
			s.Run("found Cover");
			Assert.True(s.IsActive("Cover/Lion - Page - Toy(Clone)/GameObject/Labels"));
			Assert.True(s.IsActive("Cover/Cover_TapMe"));
			Assert.True(s.IsActive("UI/Tracking/CoverArrows"));
			Assert.Contains("Book Cycle", s.Run("tap Cover"));
			Assert.True(s.IsActive("Cover/Zebra - Page - Platter(Clone)"));
			Assert.Contains("no object at Cover/Lion", s.Show("Cover/Lion - Page - Toy(Clone)"));
			Assert.False(s.IsActive("UI/Tracking/CoverArrows/TapMe"));
			Assert.True(s.IsActive("UI/Tracking/Reset"));
			s.Run("lost Cover");
			Assert.DoesNotContain("Cover/", s.Run("list"));
			Assert.True(s.IsActive("UI/Pause"));
		}
	}

	[Fact]
	public void TheCoverButtonsWrapAroundBothWays()
	{
		using (Session s = Book())
		{
			// From the first prefab, Last wraps to Elephant and Next wraps back to Lion.
			s.Run("found Cover", "click UI/Tracking/CoverArrows/Last");
			Assert.True(s.IsActive("Cover/Elephant - Page - Toy(Clone)"));
			s.Run("click UI/Tracking/CoverArrows/Next");
			Assert.True(s.IsActive("Cover/Lion - Page - Toy(Clone)"));
		}
	}

	static Session German()
	{
		Session s = Book();
		// Two two-finger taps bring up the language shortcut picker, where German is chosen.
		s.Run("twofingertap", "twofingertap", "click LanguageShortcut/Picker/BTN_German");
		return s;
	}

	[Fact]
	public void ALockedLanguageShowsTheUnlockSpawnsNothingAndSkipsTheLostEvent()
	{
		using (Session s = German())
		{
			// With German locked, a found page shows the unlock panel instead of beeping or
			// spawning, and its lost event prints nothing. The cover likewise spawns nothing and
			// skips the toy update when it is lost.
			string found = s.Run("found Lion");
			Assert.True(s.IsActive("UI/LanguageValidation"));
			Assert.DoesNotContain("[sound] beep", found);
			Assert.DoesNotContain("Lion - Page - Toy", found);
			Assert.Equal("", s.Run("lost Lion"));
			s.Run("click UI/LanguageValidation/Close", "found Cover");
			Assert.True(s.IsActive("UI/LanguageValidation"));
			Assert.DoesNotContain("Cover/", s.Run("list"));
			Assert.DoesNotContain("Update toys", s.Run("lost Cover"));
		}
	}

	[Fact]
	public void APaidUnlockLetsTheLanguageTrackPages()
	{
		using (Session s = German())
		{
			// The in-app billing class is set to answer Paid, so Buy succeeds. The page must still
			// be lost and found again before it spawns.
			s.Set("Prime31.GoogleIAB", "answer", "Paid");
			s.Run("found Lion", "click UI/LanguageValidation/Buy", "wait 0.2", "click UI/Store/Menu/PurchaseSuccessful/OK", "wait 0.1", "lost Lion");
			Assert.Contains("Lion - Page - Toy", s.Run("found Lion"));
		}
	}

	[Fact]
	public void ATapOnACreatureOpensTheViewerWithItsFactsLabelsAndVoiceOver()
	{
		using (Session s = Book())
		{
			s.Run("found Lion");
			// Tapping a creature plays its name and stops the object tracker. A later found is
			// therefore refused with the tracker's not-seen line and changes no status.
			string open = s.Run("tap Lion", "wait 0.1");
			Assert.Contains("[sound] Lion name", open);
			Assert.Contains("[tracker] stopped", open);
			Assert.Contains("text=\"Lion\"", s.Show(Info + "Name"));
			Assert.Contains("text=\"Fun fact\"", s.Show(Info + "Header"));
			Assert.Contains("text=\"A lion's roar can be heard five miles away.\"", s.Show(Info + "Description/Text"));
			Assert.Contains("[tracker] stopped: Zebra is not seen", s.Run("found Zebra"));

			string platter = Pivot + "Lion - Viewer - Platter(Clone)";
			// The voice-over ducks the app music from 0.8 to 0.2 and the platter's own audio to
			// 0.1. A second click restores 0.8 and 1.
			Assert.Contains("[sound] Lion fun fact", s.Run("wait 1", "click " + Info + "Voiceover"));
			Assert.Contains("volume=0.2", s.Show("AppMusic"));
			Assert.Equal(0.1f, (float)((dynamic)s.Component(platter, "UnityEngine.AudioSource")).volume, 3);
			s.Run("click " + Info + "Voiceover", "wait 0.1");
			Assert.Contains("volume=0.8", s.Show("AppMusic"));
			Assert.Equal(1f, (float)((dynamic)s.Component(platter, "UnityEngine.AudioSource")).volume);

			// The label path contains spaces, so it is quoted. One click on Mane shows its fact,
			// and a second click returns the header to Fun fact.
			string mane = "click \"" + Pivot + "Lion - Viewer - Toy(Clone)/Labels/Mane\"";
			s.Run("click " + Info + "Model", mane);
			Assert.Contains("text=\"Mane\"", s.Show(Info + "Header"));
			Assert.Contains("text=\"The mane makes a male lion look bigger and protects his neck in fights.\"", s.Show(Info + "Description/Text"));
			s.Run(mane);
			Assert.Contains("text=\"Fun fact\"", s.Show(Info + "Header"));

			// Closing the viewer restarts the tracker and brings back the tracking UI.
			Assert.Contains("[tracker] started", s.Run("click UI/Viewer/Close", "wait 0.1"));
			Assert.True(s.IsActive("UI/Tracking"));
		}
	}

	[Fact]
	public void TheViewerShowsSkeletonZoomsSwapsCameraRecordsTakesPicturesAndPlaysTheVideo()
	{
		using (Session s = Book())
		{
			s.Run("found Lion", "tap Lion", "click " + Info + "Model", "click " + Info + "SkeletonModel");
			Assert.False(s.IsActive(Pivot + "Lion - Viewer - Toy(Clone)"));
			Assert.True(s.IsActive(Pivot + "Lion - Skeleton(Clone)"));
			s.Run("click " + Info + "Zoom");
			Assert.False(s.IsActive("UI/Viewer/InfoPanels"));
			Assert.True(s.IsActive(Pivot + "Lion - Joystick(Clone)"));
			Assert.True(s.IsActive("UI/Viewer/ZoomJoystick"));
			s.Run("click UI/Viewer/CamPanel/Toggle_BeIt");
			Assert.True(s.IsActive(Pivot + "Lion - BeIt(Clone)"));
			// The front camera's init line appears within the 1.1 second wait after CamSwap.
			// ZoomOut returns to the back camera the same way.
			Assert.Contains("[camera] CAMERA_FRONT", s.Run("click UI/Viewer/CamPanel/CamSwap", "wait 1.1"));

			string recording = s.Run("click UI/Viewer/CamPanel/Record", "click UI/Viewer/CamPanel/Record", "wait 0.1");
			Assert.Contains("[recording] started", recording);
			Assert.Contains("[recording] stopped", recording);
			Assert.Contains("[recording] sharing", recording);

			Assert.Contains("[sound] shutter", s.Run("click UI/Viewer/CamPanel/Picture", "wait 1.1"));
			// After a picture the sharing panel slides in to y 0, and after Close it slides back
			// to y 1200. Save writes the first numbered screenshot into the session's data path.
			Assert.Contains("pos=(0.0, 0.0, 0.0)", s.Show("UI/PictureSharing"));
			Assert.Contains("[gallery] ", s.Run("click UI/PictureSharing/Save"));
			Assert.True(File.Exists(Path.Combine(s.DataPath, "DorviviaScreenshot001.png")));
			s.Run("click UI/PictureSharing/Close", "wait 1.1");
			Assert.Contains("pos=(0.0, 1200.0, 0.0)", s.Show("UI/PictureSharing"));

			Assert.Contains("[camera] CAMERA_BACK", s.Run("click UI/Viewer/CamPanel/ZoomOut", "wait 1.1"));
			Assert.True(s.IsActive("UI/Viewer/InfoPanels"));
			Assert.Contains("[movie] Video/Lion.m4v", s.Run("click " + Info + "Video", "wait 0.1"));
		}
	}

	[Fact]
	public void NextAndLastWrapInBookOrder()
	{
		using (Session s = Book())
		{
			// Last from Lion wraps to Elephant, and two Nexts go to Lion and then Zebra. With
			// Model open, Next from Zebra spawns the Elephant's viewer toy.
			s.Run("found Lion", "tap Lion", "click " + Info + "Last");
			Assert.Contains("text=\"Elephant\"", s.Show(Info + "Name"));
			s.Run("click " + Info + "Next");
			Assert.Contains("text=\"Lion\"", s.Show(Info + "Name"));
			s.Run("click " + Info + "Next");
			Assert.Contains("text=\"Zebra\"", s.Show(Info + "Name"));
			s.Run("click " + Info + "Model", "click " + Info + "Next");
			Assert.True(s.IsActive(Pivot + "Elephant - Viewer - Toy(Clone)"));
		}
	}
}
