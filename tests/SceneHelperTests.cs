/*
 * Drives the Landing and pen-mode scenes through a Session and checks helper components in three
 * ways: by the line that show prints, by whether IsActive sees an object on, and, for the About
 * preview, by the texture name read straight off its renderer. Each test builds its own Session
 * with its own data folder. Commands run in the order given, and the waits let timed changes
 * happen before each check.
 */
using Xunit;

/// <summary>The helper components of Landing and the pen's fade (issue 13, part A), as the example places them.</summary>
public class SceneHelperTests
{
	static string Page(Session s)
	{
		// Reads the preview renderer's material texture name through dynamic, because the type
		// lives in the game's own load context; the tests expect names of the form page then
		// language, such as "page3 English".
		return ((dynamic)s.Component("UI/Panels/About/Pages/Preview", "UnityEngine.MeshRenderer")).material.mainTexture.name;
	}

	[Fact]
	public void ThePreviewShowsTheToggledPageAndThePicturesFollowTheChosenLanguage()
	{
		using (Session s = new Session())
		{
			s.Run("wait 3");
			// With no click yet, the preview starts on page 3 in English.
			Assert.Equal("page3 English", Page(s));
			Assert.Contains("texture=AboutCover-English", s.Show("UI/Panels/About/Cover"));
			s.Run("click UI/Panels/About/Pages/Page1");
			Assert.Equal("page1 English", Page(s));
			// A second click on the same page leaves page 1 showing.
			s.Run("click UI/Panels/About/Pages/Page1");
			Assert.Equal("page1 English", Page(s));

			// Picks German in the language list and reopens the options, so the preview, the cover
			// and the flag below must all follow the new language.
			s.Run("click UI/OpenOptions", "click UI/Options/Language", "wait 1", "tap UI/Languages/lang_German", "click UI/Languages/Next", "wait 1", "click UI/OpenOptions");
			Assert.Equal("page3 German", Page(s));
			Assert.Contains("texture=AboutCover-German", s.Show("UI/Panels/About/Cover"));
			Assert.Contains("texture=flag_German", s.Show("UI/Options/Language/Flag"));
			// In German the shop entry is off both as a widget and for taps; choosing English from
			// the two-finger shortcut picker brings it back.
			Assert.Contains("widget-off collider-off", s.Show("UI/Options/Shop"));
			s.Run("twofingertap", "wait 1", "twofingertap", "click LanguageShortcut/Picker/BTN_English");
			Assert.DoesNotContain("-off", s.Show("UI/Options/Shop"));
		}
	}

	[Fact]
	public void TheLogoSwapsWhenTheScreenTurnsAndTheBackdropSpansItsWidth()
	{
		using (Session s = new Session("Landing"))
		{
			s.Set("UnityEngine.Screen", "width", 1080);
			s.Set("UnityEngine.Screen", "height", 1920);
			s.Run("wait 0.1");
			Assert.True(s.IsActive("UI/Logo/Portrait"));
			Assert.False(s.IsActive("UI/Logo/Landscape"));
			Assert.Contains("scale=(607.5, 607.5, 607.5)", s.Show("UI/Backdrop"));
			// A square screen of 1920 by 1920 still keeps the portrait logo; only after width
			// returns to 1080 and Game is clicked does the landscape logo show.
			s.Set("UnityEngine.Screen", "width", 1920);
			s.Run("wait 0.1");
			Assert.True(s.IsActive("UI/Logo/Portrait"));
			s.Set("UnityEngine.Screen", "width", 1080);
			s.Run("click UI/Panels/Main/Game", "wait 0.3");
			Assert.True(s.IsActive("UI/Logo/Landscape"));
			Assert.False(s.IsActive("UI/Logo/Portrait"));
			Assert.Contains("scale=(1920.0, 1920.0, 1920.0)", s.Show("UI/Backdrop"));
		}
	}

	[Fact]
	public void BackClosesThePanelOpenedLastAndAReopenedPanelStartsAfresh()
	{
		using (Session s = new Session("Landing"))
		{
			// Back with no panel open changes nothing; opening the options then hides the button
			// that opened them.
			s.Run("wait 3", "click UI/Back", "click UI/OpenOptions");
			Assert.False(s.IsActive("UI/OpenOptions"));
			s.Run("send UI/Options Scroll 300", "click UI/Back");
			Assert.False(s.IsActive("UI/Options"));
			Assert.True(s.IsActive("UI/OpenOptions"));
			s.Run("click UI/OpenOptions", "click UI/Options/UnlockLanguages");
			Assert.Contains("pos=(700.0, 0.0, 0.0)", s.Show("UI/Options"));
			Assert.True(s.IsActive("UI/Dim"));
			// Back closes only the unlock panel, the one opened last, together with its dim, and
			// leaves the options open.
			s.Run("click UI/LanguageUnlock/KeyEntry/Submit", "click UI/Back");
			Assert.False(s.IsActive("UI/LanguageUnlock"));
			Assert.False(s.IsActive("UI/Dim"));
			Assert.True(s.IsActive("UI/Options"));
			s.Run("click UI/Options/UnlockLanguages");
			// Opened again, the unlock panel starts without the input block left over from the
			// submit.
			Assert.False(s.IsActive("UI/LanguageUnlock/InputBlock"));
		}
	}

	[Fact]
	public void ClickingAPulsingModeStopsItsSisterAndTheLoadingScreenShowsAFact()
	{
		using (Session s = new Session("Landing"))
		{
			Assert.Contains("color=", s.Run("wait 1", "show UI/Panels/Main/Book"));
			s.Run("click UI/Panels/Main/Toy");
			Assert.Contains("collider PulsingButton-off pos=(-450.0, 0.0, 0.0) rot=(-0.0, 0.0, 0.0) scale=(1.0, 1.0, 1.0)", s.Show("UI/Panels/Main/Book"));
			string fact = s.Show("UI/LoadingScreen/FunFact");
			Assert.Matches("text=\"(A lion|No two|An elephant)", fact);
			// Cuts the fact's text= part off before its position and checks that the shadow label
			// prints the same text.
			Assert.Contains(fact.Substring(fact.IndexOf("text=")).Split(" pos=")[0], s.Show("UI/LoadingScreen/FunFact/Shadow"));
		}
	}

	[Fact]
	public void TheFadesLogoFollowsTheBlackAndTheMessageTakesOnlyItsWrappersNewColour()
	{
		using (Session s = new Session("PenMode"))
		{
			((dynamic)s.Component("UI/Fade/Black", "UISprite")).alpha = 0.25f;
			((dynamic)s.Component("UI/Fade/Message", "UILabel")).alpha = 0.5f;
			s.Run("wait 0.1");
			Assert.Contains("alpha=0.25", s.Show("UI/Fade/Logo"));
			Assert.Contains("alpha=0.5", s.Show("UI/Fade/Message"));
			dynamic wrapper = s.Component("UI/Fade/Message", "ColorWrapper");
			// The wrapper takes the black's colour; the message then shows exactly that RGBA, with
			// alpha 0.25, not combined with the 0.5 alpha set on the label earlier.
			wrapper.color = ((dynamic)s.Component("UI/Fade/Black", "UISprite")).color;
			s.Run("wait 0.1");
			Assert.Contains("color=RGBA(0.000, 0.000, 0.000, 0.250)", s.Show("UI/Fade/Message"));
		}
	}
}
