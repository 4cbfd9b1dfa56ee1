/*
 * Checks start-up and the Landing options by running the game in Sessions and reading its log, its
 * data folder and PlayerPrefs through reflection. Several tests write a file into the session's
 * data folder or set a preference, then call Restart. Restart saves preferences and starts again
 * on the same folder, so the second run sees what the first left behind.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void StartUpCopiesDataSetsLoadsLanguagesAndKeepsOneOfEachPersistentObject()
	{
		using (Session s = new Session())
		{
			// Both log lines are there before any wait: start-up detects memory and opens the
			// preload scene, and Landing follows only after the 3 second wait.
			Assert.Contains("Detecting system memory: ", s.All);
			Assert.Contains("[scene] preloadload", s.All);
			s.Run("wait 3");
			Assert.Contains("[scene] Landing", s.All);
			Assert.True(File.Exists(Path.Combine(s.DataPath, "Vuforia", "ARBook.dat")));
			Assert.True(File.Exists(Path.Combine(s.DataPath, "Vuforia", "ARBook.xml")));
			Assert.Contains("text=\"About this book\"", s.Show("UI/Panels/About/Title"));
			// list prints one indented root object per line, hence the Trim; each persistent
			// object must appear exactly once after the scene change, not duplicated by the new
			// scene.
			string[] roots = s.Run("list").Split('\n');
			foreach (string kept in new[] { "LanguageDictionary", "AppMusic", "LanguageShortcut" })
				Assert.Single(roots, r => r.Trim() == kept);
		}
	}

	[Fact]
	public void ACachedTableComesBeforeTheBundledOne()
	{
		using (Session s = new Session("Landing"))
		{
			// A pipe-separated table with a Key header and an English column; after the restart
			// its About entry replaces the bundled title.
			File.WriteAllText(Path.Combine(s.DataPath, "Languages.csv"), "Key|English\nAbout|Cached about\n");
			using (Session again = s.Restart("Landing"))
			{
				again.Run("wait 3");
				Assert.Contains("text=\"Cached about\"", again.Show("UI/Panels/About/Title"));
			}
		}
	}

	[Fact]
	public void PickerSetsSavesAndAppliesTheTappedLanguage()
	{
		using (Session s = new Session())
		{
			// The list opens with English checked.
			s.Run("wait 3", "click UI/OpenOptions", "click UI/Options/Language", "wait 1");
			Assert.Contains("texture=flag_German", s.Show("UI/Languages/lang_German/Flag"));
			Assert.True(s.IsActive("UI/Languages/lang_English/Check"));
			// Tapping the title selects no language and leaves the English title in place.
			s.Run("tap UI/Languages/Title");
			Assert.Contains("text=\"Choose your language\"", s.Show("UI/Languages/Title"));
			s.Run("tap UI/Languages/lang_German");
			Assert.Contains("text=\"Wähle deine Sprache\"", s.Show("UI/Languages/Title"));
			Assert.True(s.IsActive("UI/Languages/lang_German/Check"));
			Assert.False(s.IsActive("UI/Languages/lang_English/Check"));
			// Next loads Landing and stores the choice under the lang preference.
			Assert.Contains("[scene] Landing", s.Run("click UI/Languages/Next", "wait 1"));
			Assert.Equal("German", s.Call("UnityEngine.PlayerPrefs", "GetString", "lang"));
		}
	}

	[Fact]
	public void ALockedLanguageFallsBackToEnglishOnTheNextStart()
	{
		using (Session s = new Session())
		{
			// Two two-finger taps one second apart open the language shortcut picker, and a German
			// choice applies at once.
			s.Run("wait 3", "twofingertap", "wait 1", "twofingertap");
			Assert.True(s.IsActive("LanguageShortcut/Picker"));
			s.Run("click LanguageShortcut/Picker/BTN_German");
			Assert.False(s.IsActive("LanguageShortcut/Picker"));
			Assert.Contains("Über dieses Buch", s.Show("UI/Panels/About/Title"));
			// Setting lang to German by hand and restarting shows English, so a locked language is
			// not kept across a start.
			s.Call("UnityEngine.PlayerPrefs", "SetString", "lang", "German");
			using (Session again = s.Restart())
			{
				again.Run("wait 3");
				Assert.Contains("text=\"About this book\"", again.Show("UI/Panels/About/Title"));
			}
		}
	}

	[Fact]
	public void TwoFingerTapsFurtherApartThanTwoSecondsOpenNothing()
	{
		using (Session s = new Session("Landing"))
		{
			// The same taps 2.5 seconds apart are too far apart to open the picker.
			s.Run("wait 3", "twofingertap", "wait 2.5", "twofingertap");
			Assert.False(s.IsActive("LanguageShortcut/Picker"));
		}
	}

	[Fact]
	public void LandingSlidesThePanelsAndLoadsTheModes()
	{
		using (Session s = new Session("Landing"))
		{
			// Each slide finishes within half a second: About brings the panels to x 0, and Main
			// sends them back to x 1920.
			s.Run("click UI/Panels/Main/About", "wait 0.5");
			Assert.Contains("pos=(0.0, 0.0, 0.0)", s.Show("UI/Panels"));
			s.Run("click UI/Panels/About/Main", "wait 0.5");
			Assert.Contains("pos=(1920.0, 0.0, 0.0)", s.Show("UI/Panels"));
			// The loading screen and tap blocker come up at once, and ToyMode loads within a
			// second with its static toyModeActive flag set.
			s.Run("click UI/Panels/Main/Toy");
			Assert.True(s.IsActive("UI/LoadingScreen"));
			Assert.True(s.IsActive("UI/TapBlocker"));
			Assert.Contains("[scene] ToyMode", s.Run("wait 1"));
			Assert.Equal(true, s.Get("ToyModeController", "toyModeActive"));
		}
	}

	[Fact]
	public void OptionsSaveShadowsAndMusicCountAnswersAndMailSupport()
	{
		using (Session s = new Session("Landing"))
		{
			// The options read their answered count from this file in the data folder; the check
			// below expects it to show 1, and the reset brings it to 0.
			File.WriteAllBytes(Path.Combine(s.DataPath, "saved.q"), new byte[] { 4, 0, 0, 0, (byte)'L', (byte)'i', (byte)'o', (byte)'n', 1, 0, 0, 0 });
			s.Run("wait 3", "click UI/OpenOptions");
			Assert.Contains("Questions answered: [-][ff0000]1", s.Show("UI/Options/AnsweredNumber"));
			s.Run("click UI/Options/ResetQuestions");
			Assert.Contains("[ff0000]0", s.Show("UI/Options/AnsweredNumber"));
			// Turning shadows on and music off writes shadowsEnabled 1 and Options_Music 0 to
			// PlayerPrefs and mutes the music object at once.
			s.Run("click UI/Options/Shadows", "click UI/Options/Music");
			Assert.DoesNotContain("widget-off", s.Show("UI/Options/Shadows/Check"));
			Assert.Contains("volume=0 ", s.Show("AppMusic"));
			Assert.Equal(1, s.Call("UnityEngine.PlayerPrefs", "GetInt", "shadowsEnabled"));
			Assert.Equal(0, s.Call("UnityEngine.PlayerPrefs", "GetInt", "Options_Music"));
			// The support link must percent-encode the subject's spaces as %20; a + anywhere in
			// the printed output fails the test.
			string mail = s.Run("click UI/Options/Support");
			Assert.Contains("[open] mailto:support@toyhelp.example?subject=Safari%20App%20Support", mail);
			Assert.DoesNotContain("+", mail);
		}
	}

	[Fact]
	public void MemoryDumpSceneLeadsBackToLanding()
	{
		using (Session s = new Session("MemoryDumpScene"))
		{
			// The memory dump scene moves on to Landing within a second.
			Assert.Contains("[scene] Landing", s.Run("wait 1"));
		}
	}
}
