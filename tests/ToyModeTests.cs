/*
 * Exercises the toy scene by sending found and lost tracking events to named targets, taps and
 * clicks, then reading show lines and counting sound lines in what each Run printed. Toy builds
 * every session the same way, so each test starts with nothing tracked and the tutorial closed.
 * What is tracked at the moment of a click or a lost decides which toggles, panels and spawned
 * clones are on, so the order of events matters. Count tallies literal occurrences, which lets a
 * test check that an action happened exactly a given number of times.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The toy scene: cards, the platform, the simple tracker and the language lock, as the example builds them.</summary>
public class ToyModeTests
{
	/// <summary>
	/// Paths to the X-ray and labels toggles and to the platter clone that the Lion card spawns.
	/// </summary>
	const string XRay = "UI/GUI/Content/XRay", Labels = "UI/GUI/Content/XRayLabels", Platter = "LionCard/Platter/Lion - Page - Platter(Clone)";

	/// <summary>The scene with its language table loaded and the tutorial closed.</summary>
	static Session Toy()
	{
		Session s = new Session("ToyMode");
		// The 3 second wait lets the language table load before the tutorial is closed.
		s.Run("wait 3", "click UI/Tutorial/Close");
		return s;
	}

	/// <summary>
	/// Regex.Escape makes brackets and parentheses in the line match literally, so "[sound] label
	/// pop" counts only exact copies.
	/// </summary>
	static int Count(string text, string line) { return Regex.Matches(text, Regex.Escape(line)).Count; }

	[Fact]
	public void ACardSpawnsItsPlatterOpensTheViewerAndResets()
	{
		using (Session s = Toy())
		{
			// With only cards tracked, the GUI shows, the pause screen goes away and the X-ray
			// toggle stays hidden.
			s.Run("found LionCard", "found ElephantCard");
			Assert.True(s.IsActive(Platter));
			Assert.Contains("LionCard: active collider", s.Show("LionCard"));
			Assert.True(s.IsActive("LionCard/TapMe"));
			Assert.False(s.IsActive("UI/Pause"));
			Assert.True(s.IsActive("UI/GUI"));
			Assert.False(s.IsActive(XRay));
			// Reset must replace the platter with a new object rather than rewind the old one;
			// Host.Find returns whichever object is at the path now.
			object before = s.Call("Host", "Find", Platter);
			s.Run("click UI/GUI/Content/ResetAnimation");
			Assert.NotSame(before, s.Call("Host", "Find", Platter));
			Assert.Contains("[sound] Lion name", s.Run("tap LionCard"));
			Assert.Contains("text=\"Lion\"", s.Show("UI/Viewer/InfoPanels/Name"));
			Assert.False(s.IsActive("LionCard/TapMe"));
			// Closing the viewer and losing the card destroy the platter and turn the card's
			// collider off.
			s.Run("click UI/Viewer/Close", "lost LionCard");
			Assert.DoesNotContain("Lion - Page - Platter", s.Run("list"));
			Assert.Contains("LionCard: active collider-off", s.Show("LionCard"));

			// Leaves for Landing and comes back, so a second entry to the scene must find and
			// reset the card without any error output.
			s.Run("click UI/Back", "wait 1", "click UI/Panels/Main/Toy", "wait 2", "click UI/Tutorial/Close");
			Assert.DoesNotContain("error", s.Run("found LionCard", "click UI/GUI/Content/ResetAnimation"));
		}
	}

	[Fact]
	public void APlatformPopsItsLabelsInAndShowsItsSkeletonInXRay()
	{
		using (Session s = Toy())
		{
			// Within 3 seconds the zebra's two labels pop in, each with a sound and a sparkle
			// clone, and reach full scale.
			string shown = s.Run("found ZebraPlatform", "wait 3");
			Assert.Contains("ZebraPlatform/Toy: active visible", s.Show("ZebraPlatform/Toy"));
			Assert.True(s.IsActive("ZebraPlatform/TapMe"));
			Assert.Contains("scale=(1.0, 1.0, 1.0)", s.Show("ZebraPlatform/Flair/Labels/Stripes"));
			Assert.Equal(2, Count(shown, "[sound] label pop"));
			Assert.Equal(2, Count(s.Run("list"), "LabelSparkle(Clone)"));

			// X-ray swaps the flair for the skeleton; turning labels on brings the flair back with
			// two more pops, and turning X-ray off also switches the labels toggle off and hides
			// it.
			Assert.Contains("[sound] xray on", s.Run("click " + XRay));
			Assert.True(s.IsActive("ZebraPlatform/Skeleton"));
			Assert.False(s.IsActive("ZebraPlatform/Flair"));
			Assert.Equal(2, Count(s.Run("click " + Labels, "wait 3"), "[sound] label pop"));
			Assert.True(s.IsActive("ZebraPlatform/Flair"));
			Assert.Contains("[sound] xray off", s.Run("click " + XRay));
			Assert.Contains("toggle=off", s.Show(Labels));
			Assert.False(s.IsActive(Labels));
			Assert.False(s.IsActive("ZebraPlatform/Skeleton"));

			Assert.Contains("[sound] Zebra name", s.Run("tap ZebraPlatform"));
			// After the viewer closes, the tap prompt stays hidden for about 30 seconds: still off
			// at 29, back by 30.1.
			s.Run("wait 40", "click UI/Viewer/Close", "wait 29");
			Assert.False(s.IsActive("ZebraPlatform/TapMe"));
			s.Run("wait 1.1");
			Assert.True(s.IsActive("ZebraPlatform/TapMe"));
		}
	}

	[Fact]
	public void ASimpleTrackerSwitchesItsPartsAndReportsToTheController()
	{
		using (Session s = Toy())
		{
			// A simple tracker logs found and lost and shows or hides its picture and caption
			// canvas; on loss the pause screen and ARDepth come on, and Back still leads to
			// Landing.
			Assert.Contains("Trackable Poster found", s.Run("found Poster"));
			Assert.Contains("visible", s.Show("Poster/Picture"));
			Assert.DoesNotContain("Canvas-off", s.Show("Poster/Caption"));
			Assert.True(s.IsActive("UI/GUI"));
			Assert.False(s.IsActive("ARCamera/ARDepth"));
			Assert.Contains("Trackable Poster lost", s.Run("lost Poster"));
			Assert.Contains("hidden", s.Show("Poster/Picture"));
			Assert.Contains("Canvas-off", s.Show("Poster/Caption"));
			Assert.True(s.IsActive("UI/Pause"));
			Assert.True(s.IsActive("ARCamera/ARDepth"));
			Assert.Contains("[scene] Landing", s.Run("click UI/Back", "wait 0.1"));
		}
	}

	[Fact]
	public void TheXRayToggleFollowsTheTrackedSet()
	{
		using (Session s = Toy())
		{
			// The X-ray toggle shows while a platform alone is tracked; finding a card turns it
			// off with its sound and hides it, and losing the card brings it back.
			s.Run("found ZebraPlatform");
			Assert.True(s.IsActive(XRay));
			s.Run("click " + XRay);
			Assert.Contains("[sound] xray off", s.Run("found LionCard"));
			Assert.Contains("toggle=off", s.Show(XRay));
			Assert.False(s.IsActive(XRay));
			s.Run("lost LionCard");
			Assert.True(s.IsActive(XRay));
			s.Run("click " + XRay);
			// Losing the last tracked platform while X-ray is on also plays the off sound and
			// pauses.
			Assert.Contains("[sound] xray off", s.Run("lost ZebraPlatform"));
			Assert.True(s.IsActive("UI/Pause"));
		}
	}

	[Fact]
	public void TheTutorialHoldsThePauseScreenAndSwallowsTaps()
	{
		using (Session s = Toy())
		{
			// Help brings up the tutorial over the pause screen and hides the GUI; taps on the
			// card open no viewer until the tutorial closes.
			s.Run("found LionCard", "click UI/GUI/Content/Help", "wait 0.1");
			Assert.True(s.IsActive("UI/Pause"));
			Assert.False(s.IsActive("UI/GUI"));
			Assert.DoesNotContain("Lion name", s.Run("tap LionCard"));
			Assert.False(s.IsActive("UI/Viewer"));
			s.Run("click UI/Tutorial/Close", "wait 0.1");
			Assert.True(s.IsActive("UI/GUI"));
		}
	}

	[Fact]
	public void ALockedLanguageShowsTheUnlockAndSkipsTheNextLost()
	{
		using (Session s = Toy())
		{
			// The two taps come with no wait between them, well inside two seconds, and the German
			// they pick is still locked.
			s.Run("twofingertap", "twofingertap", "click LanguageShortcut/Picker/BTN_German", "found ZebraPlatform");
			Assert.True(s.IsActive("UI/LanguageValidation"));
			Assert.False(s.IsActive("ZebraPlatform/Toy"));
			Assert.True(s.IsActive("UI/Pause"));
			// The first lost after the unlock panel appears leaves the zebra where it was; only
			// the second resets it to the origin.
			s.Run("lost ZebraPlatform");
			Assert.Contains("pos=(3.0, 0.0, 10.0)", s.Show("ZebraPlatform"));
			s.Run("lost ZebraPlatform");
			Assert.Contains("pos=(0.0, 0.0, 0.0)", s.Show("ZebraPlatform"));
			// Once the panel is closed, finding a card brings the panel back and spawns no
			// platter.
			s.Run("click UI/LanguageValidation/Close", "found LionCard");
			Assert.True(s.IsActive("UI/LanguageValidation"));
			Assert.DoesNotContain("Lion - Page - Platter", s.Run("list"));

			// With the billing answer set to Paid the purchase succeeds, and afterwards the
			// platform's toy shows again.
			s.Set("Prime31.GoogleIAB", "answer", "Paid");
			s.Run("click UI/LanguageValidation/Buy", "wait 0.2", "click UI/Store/Menu/PurchaseSuccessful/OK", "wait 0.1", "found ZebraPlatform");
			Assert.False(s.IsActive("UI/LanguageValidation"));
			Assert.True(s.IsActive("ZebraPlatform/Toy"));
		}
	}
}
