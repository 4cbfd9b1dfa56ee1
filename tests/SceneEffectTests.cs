/*
 * Exercises small scene components in the book viewer, the book itself and the VR savanna by
 * sending messages, letting time pass and checking the printed state. Book sessions come from
 * BookModeTests.Book, while the savanna tests start their own VRMode session. Hour sets a private
 * field by reflection and then toggles the sky so it applies the new hour. The sound-event test
 * builds an AudioClip and calls SendMessage on host objects directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The helper components in the viewer, the book and the VR savanna, as the example places them.</summary>
public class SceneEffectTests
{
	/// <summary>
	/// Paths shared by the tests; Rock is the burst's rock under the zebra page's platter clone.
	/// </summary>
	const string Pivot = "UI/Viewer/Pivot", Tutorial = "UI/Viewer/DragPinchTutorial", Rock = "Zebra/Zebra - Page - Platter(Clone)/Burst/Rock";

	[Fact]
	public void ThePortraitPanelMirrorsTheViewerAndTheTutorialStagesMoveTheCreatureUntilADrag()
	{
		using (Session s = BookModeTests.Book())
		{
			// Opening the model panel greys the scene tab, colours the model tab's text orange and
			// shows the fun-fact header.
			s.Run("found Lion", "tap Lion", "click UI/Viewer/InfoPanels/Model");
			Session.Contains("text=\"Fun fact\"", s.Show("UI/Viewer/InfoPanels/Vertical/Header"));
			Session.Contains("color=RGBA(0.500, 0.500, 0.500, 1.000)", s.Show("UI/Viewer/InfoPanels/SceneVert"));
			Session.Contains("color=RGBA(1.000, 0.500, 0.000, 1.000)", s.Show("UI/Viewer/InfoPanels/ModelVert/Text"));
			// Stages 0 and 2 each get a second to settle, leaving the staged rotation and 0.7
			// scale; stage 4 moves the pivot at once, and stage 5 eases it to (-384, 0, 730).
			s.Run("send " + Tutorial + " SetStage 0", "wait 1", "send " + Tutorial + " SetStage 2", "wait 1");
			Session.Contains("rot=(-0.0, 57.2, 0.0) scale=(0.7, 0.7, 0.7)", s.Show(Pivot));
			s.Run("send " + Tutorial + " SetStage 4");
			Session.Contains("pos=(-300.0, -100.0, 730.0)", s.Show(Pivot));
			s.Run("send " + Tutorial + " SetStage 5", "wait 1");
			Session.Contains("pos=(-384.0, 0.0, 730.0) rot=(-0.0, 57.2, 0.0) scale=(0.7, 0.7, 0.7)", s.Show(Pivot));
			s.Run("drag " + Pivot + " 100 0");
			// Any drag ends the tutorial and removes its object; matching the path with a newline
			// avoids hits on child paths.
			Assert.DoesNotContain(Tutorial + "\n", s.Run("list"));
		}
	}

	[Fact]
	public void TheBookLaysOutItsCarouselHopsTheCoverHintReplaysTheBurstAndRenders()
	{
		using (Session s = BookModeTests.Book())
		{
			Session.Contains("pos=(0.0, -2.5, 5.0)", s.Show("Carousel/Elephant"));
			Session.Contains("pos=(4.3, -0.8, -2.5)", s.Show("Carousel/Lion"));
			// The cover hint's hand moves from x -0.5 at 1.5 s to 0.5 at 4 s.
			s.Run("found Cover", "wait 1.5");
			Session.Contains("pos=(-0.5, 0.0, 0.0)", s.Show("Cover/Cover_TapMe/Hand"));
			s.Run("wait 2.5");
			Session.Contains("pos=(0.5, 0.0, 0.0)", s.Show("Cover/Cover_TapMe/Hand"));

			// Found, the rock shows at y 15.8; lost, it animates while hidden, is at 12.8 after
			// 0.25 s and resets after a second. A second find and loss plays the burst again,
			// reaching 10.7 this time.
			s.Run("lost Cover", "found Zebra", "wait 0.5");
			Session.Contains("visible pos=(0.0, 15.8, 0.0)", s.Show(Rock));
			s.Run("lost Zebra", "wait 0.25");
			Session.Contains("hidden anim=anim pos=(0.0, 12.8, 0.0)", s.Show(Rock));
			s.Run("wait 1");
			Session.Contains("anim=none pos=(0.0, 15.8, 0.0)", s.Show(Rock));
			s.Run("found Zebra", "wait 0.5", "lost Zebra", "wait 0.25");
			Session.Contains("hidden anim=anim pos=(0.0, 10.7, 0.0)", s.Show(Rock));

			// Space renders render.png into StreamingAssets beside the test binaries; the file is
			// read and then deleted.
			string render = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "render.png");
			s.Run("key Space", "wait 0.1");
			byte[] png = File.ReadAllBytes(render);
			File.Delete(render);
			// In a PNG, bytes 16 to 23 hold the IHDR width and height as big-endian 32-bit
			// integers, so this checks the rendered size.
			Assert.Equal(new byte[] { 0, 0, 16, 0, 0, 0, 4, 0 }, png[16..24]);
		}
	}

	/// <summary>Sets the sky's hour and wakes it again.</summary>
	static void Hour(Session s, int hour)
	{
		object cycle = s.Component("Sky", "DayNightCycle");
		// currentTime is a private instance field, so reflection sets it to today at the given
		// hour.
		cycle.GetType().GetField("currentTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cycle, DateTime.Today.AddHours(hour));
		dynamic sky = s.Call("Host", "Find", "Sky");
		// Deactivating and reactivating the object makes Unity run its components' disable and
		// enable steps, so the sky applies the new hour.
		sky.SetActive(false);
		sky.SetActive(true);
	}

	[Fact]
	public void TheSavannaSkyFollowsTheHourTheTerrainTheDeviceAndTheWaterScrollsBelowIt()
	{
		using (Session s = new Session("VRMode"))
		{
			// Boundaries: 4 is night, 5 twilight, 12 day, 20 twilight again and 21 night.
			foreach ((int hour, string sky) in new[] { (4, "Night"), (5, "Twilight"), (12, "Day"), (20, "Twilight"), (21, "Night") })
			{
				Hour(s, hour);
				Assert.True(s.IsActive("Sky/" + sky), hour + " h");
			}
			Assert.True(s.IsActive("Terrain/High"));
			string water = s.Show("Water");
			Session.Contains("queue=3000", water);
			Session.Contains("pos=(0.0, -4.0, 0.0)", water);
			Session.Contains("offset=(", water);
			// A scroll amount of (0, 1) gives a y offset of 1.0 after one second; x is not
			// checked.
			s.Run("send Water ChangeScrollAmount 0 1", "wait 1");
			Session.Matches(@"offset=\([0-9.]+, 1\.0\)", s.Show("Water"));

			// After the device model changes, reloading the scene makes it choose the low terrain
			// and log that choice.
			s.Set("UnityEngine.SystemInfo", "deviceModel", "Paquito 7");
			s.Call("StandIn.Player", "LoadScene", "VRMode");
			Session.Contains("Setting terrain to low", s.All);
			Assert.True(s.IsActive("Terrain/Low"));
			Assert.False(s.IsActive("Terrain/High"));
		}
	}

	[Fact]
	public void TheSavannaCreaturesRunSpedUpInRealTimeStepInDustAndPlayTheScenesEvents()
	{
		using (Session s = new Session("VRMode"))
		{
			// Index 1 plays a hoofbeat and spawns dust one unit behind the zebra; index 2 reports
			// IndexOutOfRange.
			Session.Contains("[sound] hoofbeat", s.Run("send VR/Zebra SpawnParticle 1"));
			Session.Contains("pos=(0.0, 0.0, -1.0)", s.Show("Dust(Clone)"));
			Session.Contains("IndexOutOfRange", s.Run("send VR/Zebra SpawnParticle 2"));

			// The run animation is over by 0.6 s, so it plays sped up; with timeScale 0 it still
			// changes within 0.3 s, so it follows real time.
			s.Run("send VR/Zebra Play run", "wait 0.4");
			Session.Contains("anim=run", s.Show("VR/Zebra"));
			s.Run("wait 0.2");
			Session.Contains("anim=none", s.Show("VR/Zebra"));
			s.Set("UnityEngine.Time", "timeScale", 0f);
			s.Run("send VR/Zebra Play run", "wait 0.3");
			string paused = s.Show("VR/Zebra");
			s.Run("wait 0.3");
			Assert.NotEqual(paused, s.Show("VR/Zebra"));

			s.Run("send VR/Elephant PlayAnimation trumpet", "send VR/Elephant PlayParticle");
			Session.Contains("anim=trumpet", s.Show("VR/Elephant"));
			Assert.True(((dynamic)s.Component("VR/Elephant/Spray", "UnityEngine.ParticleSystem")).isPlaying);
			// The sound events carry a clip, which the host's send can't: each adds its AudioSource to play it.
			dynamic clip = Activator.CreateInstance(s.Type("UnityEngine.AudioClip"));
			clip.name = "birds";
			((dynamic)s.Call("Host", "Find", "Sky")).SendMessage("PlayAudioClip", clip);
			((dynamic)s.Call("Host", "Find", "VR/Elephant")).SendMessage("PlaySound", clip);
			// Each of the two SendMessage calls prints the clip's name once, so exactly two lines
			// are counted.
			Assert.Equal(2, Regex.Matches(s.All, @"\[sound\] birds").Count);
		}
	}

	[Fact]
	public void TheTenthTapOutsideTheViewerPlaysTheSecretParticles_ViewerTapsRestartTheCount()
	{
		using (Session s = new Session("VRMode"))
		{
			// The particle system is read once here, and isPlaying is then polled through it.
			dynamic ps = s.Component("SecretGesture", "UnityEngine.ParticleSystem");
			s.Run("found VRTracking/Marker", "click UI/Unlocked/OK", "click UI/Tutorial/OK", "tap VR/Lion");
			// Twelve taps made while the Lion's viewer is open, reached after the marker and two
			// OK prompts, do not bring on the particles.
			for (int i = 0; i < 12; i++) s.Run("tap 960 1000");
			s.Run("click UI/Viewer/Close", "wait 0.1");
			// After the viewer closes, eight taps at the same spot leave the particles stopped,
			// and the next tap starts them.
			for (int i = 0; i < 8; i++) s.Run("tap 960 1000");
			Assert.False(ps.isPlaying);
			s.Run("tap 960 1000");
			Assert.True(ps.isPlaying);
		}
	}
}
