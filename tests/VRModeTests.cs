/*
 * Tests the VR scene: the scan or purchase unlock, the camera rig turned by gyroscope, directional
 * pad and pinch, the look-around prompt and creature taps. Turn writes rotations into the game by
 * building a Quaternion from the game's own assembly through reflection, so the value has the type
 * the game's fields expect. The unlock tests reassign s from Restart, which disposes the old
 * session, so they dispose the last one by hand instead of using a using block. The unlock carries
 * over each restart because the data folder is kept.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

public class VRModeTests
{
	const string Pad = "UI/Explore/DPad";

	/// <summary>A first visit: the marker scanned, the unlock and the tutorial closed.</summary>
	static Session Explore()
	{
		Session s = new Session("VRMode");
		// Scans the marker and closes the unlock and the tutorial, then lets a second of frames
		// run before the test reads anything.
		s.Run("found VRTracking/Marker", "click UI/Unlocked/OK", "click UI/Tutorial/OK", "wait 1");
		return s;
	}

	/// <summary>Sets a rotation of the game: the phone's attitude, or the camera rig's.</summary>
	static void Turn(Session s, object target, string member, float x, float y, float z, float w)
	{
		// Activator passes x, y, z, w to the Quaternion constructor; the result goes to a field if
		// one has the name, else to a property such as transform.rotation.
		object q = Activator.CreateInstance(s.Type("UnityEngine.Quaternion"), x, y, z, w);
		Type t = target.GetType();
		if (t.GetField(member) != null) t.GetField(member).SetValue(target, q);
		else t.GetProperty(member).SetValue(target, q);
	}

	/// <summary>The phone held upright: the camera looks level.</summary>
	static void HoldUpright(Session s)
	{
		// (0.7071, 0, 0, 0.7071) is a 90° turn about x; with it the rig reads rot 0, while the
		// default attitude leaves it at 90 on x.
		Turn(s, s.Get("UnityEngine.Input", "gyro"), "attitude", 0.70710677f, 0f, 0f, 0.70710677f);
		s.Run("wait 1");
	}

	[Fact]
	public void ScanningTheMarkerUnlocksVRModeAndTheNextVisitOpensOnTheTutorial()
	{
		Session s = new Session("VRMode");
		Assert.True(s.IsActive("UI/Unlock"));
		Assert.False(s.IsActive("UI/Tutorial"));
		// The lock screen takes the taps: no creature opens behind it.
		s.Run("wait 0.3", "tap 960 540", "tap 1400 540");
		Assert.False(s.IsActive("UI/Viewer"));
		Session.Contains("[sound] boop", s.Run("found VRTracking/Marker"));
		Assert.False(s.IsActive("UI/Unlock"));
		Assert.True(s.IsActive("UI/Unlocked"));
		Session.Contains("pos=(-150.0, 270.0, 0.0)", s.Show("UI/Viewer/InfoPanels/ModelVert"));
		// The video panel reads inactive because a parent is off, not because it is switched off
		// itself.
		Session.Contains("Video: inactive (parent off)", s.Show("UI/Viewer/InfoPanels/Video"));
		s.Run("click UI/Unlocked/OK");
		Assert.True(s.IsActive("UI/Tutorial"));
		// The unlock survives the restart: the scene opens straight on the tutorial, and the
		// unlock screen is absent from the list.
		s = s.Restart("VRMode");
		Assert.True(s.IsActive("UI/Tutorial"));
		// The newline keeps UI/Unlocked, a longer name, from matching.
		Assert.DoesNotContain("UI/Unlock\n", s.Run("wait 0.5", "list"));
		s.Dispose();
	}

	[Fact]
	public void TheScanUnlockRunsOnceAndBeepsOnce()
	{
		Session s = new Session("VRMode");
		// Losing and finding the marker again after the unlock must not beep or show the unlocked
		// panel a second time.
		string found = s.Run("found VRTracking/Marker", "click UI/Unlocked/OK", "lost VRTracking/Marker", "found VRTracking/Marker");
		Assert.Single(Regex.Matches(found, @"\[sound\] boop"));
		Assert.False(s.IsActive("UI/Unlocked"));
		s = s.Restart("VRMode");
		s.Run("found VRTracking/Marker");
		Assert.False(s.IsActive("UI/Unlocked"));
		Assert.True(s.IsActive("UI/Tutorial"));
		s.Dispose();
	}

	[Fact]
	public void BuyingAndRestoringUnlockNothingUnpaid_APaidPurchaseUnlocks()
	{
		Session s = new Session("VRMode");
		// With no billing answer set, buying reports a failure and restoring unlocks nothing, and
		// the lock holds after a restart.
		Session.Contains("Purchase failed", s.Run("wait 0.2", "click UI/Unlock/Buy", "wait 0.2"));
		s.Run("click UI/Store/Menu/PurchaseFail/OK", "click UI/Unlock/Restore", "wait 0.2", "click UI/Store/Menu/Close");
		Assert.True(s.IsActive("UI/Unlock"));
		Assert.False(s.IsActive("UI/Unlocked"));
		s = s.Restart("VRMode");
		Assert.True(s.IsActive("UI/Unlock"));

		// Paid makes the next purchase succeed, and the unlock then lasts to the next start just
		// as a scan's does.
		s.Set("Prime31.GoogleIAB", "answer", "Paid");
		s.Run("wait 0.2", "click UI/Unlock/Buy", "wait 0.2", "click UI/Store/Menu/PurchaseSuccessful/OK");
		Assert.True(s.IsActive("UI/Unlocked"));
		s = s.Restart("VRMode");
		Assert.True(s.IsActive("UI/Tutorial"));
		s.Dispose();
	}

	[Fact]
	public void TheGyroOrThePadTurnsTheCameraAndAPinchZooms()
	{
		using (Session s = Explore())
		{
			Session.Contains("rot=(90.0, 0.0, 0.0)", s.Show("VRCamera"));
			HoldUpright(s);
			Session.Contains("rot=(0.0, 0.0, 0.0)", s.Show("VRCamera"));
			// A pad drag turns the rig to pitch 354.7 and yaw 10.6 while the gyro stays on; the
			// dongle returns to the centre and the pad shows green.
			s.Run("drag " + Pad + " 900 900");
			Assert.True(s.IsActive("UI/Explore/Gyro"));
			Session.Contains("pos=(0.0, 0.0, 0.0)", s.Show(Pad + "/Dongle"));
			Session.Contains("color=RGBA(0.000, 1.000, 0.000, 1.000)", s.Show(Pad));
			Session.Contains("rot=(354.7, 10.6, 0.0)", s.Show("VRCamera"));
			// Turning the gyro off makes the pad red and drops the pitch back to 0 while keeping
			// the yaw.
			s.Run("click UI/Explore/Gyro", "wait 1");
			Assert.False(s.IsActive("UI/Explore/Gyro"));
			Session.Contains("color=RGBA(1.000, 0.000, 0.000, 1.000)", s.Show(Pad));
			Session.Contains("rot=(0.0, 10.6, 0.0)", s.Show("VRCamera"));
			// A pinch of 960 gives a field of view of 42.5, and a far larger one stops at 25.
			s.Run("pinch 960");
			Session.Contains("fov=42.5", s.Show("VRCamera/Camera"));
			s.Run("pinch 5000");
			Session.Contains("fov=25", s.Show("VRCamera/Camera"));
		}
	}

	[Fact]
	public void ThePadSteersNoFasterThanItsRange()
	{
		using (Session s = Explore())
		{
			HoldUpright(s);
			// A drag of 900 yields 15° of yaw and one of 9000 only 30°, so the pad's range caps
			// the turn; a vertical drag of -9000 pitches by 7.5.
			s.Run("drag " + Pad + " 900 0");
			Session.Matches(@"rot=\(-?0\.0, 15\.0, 0\.0\)", s.Show("VRCamera"));
			s.Run("drag " + Pad + " 9000 0");
			Session.Matches(@"rot=\(-?0\.0, 30\.0, 0\.0\)", s.Show("VRCamera"));
			s.Run("drag " + Pad + " 0 -9000");
			Session.Contains("rot=(7.5, 30.0, 0.0)", s.Show("VRCamera"));
		}
	}

	[Fact]
	public void TheLookAroundPromptFollowsAStillGyroOrAnIdlePadAndLasts4s()
	{
		using (Session s = Explore())
		{
			// The prompt appears after 4 still seconds of gyro and is gone by 8.1; after a pad
			// drag it waits just over 15 seconds, absent at 14.9 and present by 15.1.
			s.Run("wait 4");
			Assert.True(s.IsActive("UI/Explore/LookAround"));
			s.Run("wait 4.1");
			Assert.False(s.IsActive("UI/Explore/LookAround"));
			s.Run("drag " + Pad + " 0 100", "wait 14.9");
			Assert.False(s.IsActive("UI/Explore/LookAround"));
			s.Run("wait 0.2");
			Assert.True(s.IsActive("UI/Explore/LookAround"));
		}
	}

	[Fact]
	public void WithoutAGyroscopeThePadSteersAndNoGyroButtonShows()
	{
		using (Session s = Explore())
		{
			// Turning the gyroscope off and reloading the scene hides the gyro button and leaves
			// steering to the pad.
			s.Set("UnityEngine.SystemInfo", "supportsGyroscope", false);
			s.Call("StandIn.Player", "LoadScene", "VRMode");
			s.Run("click UI/Tutorial/OK", "drag " + Pad + " 0 900");
			Assert.False(s.IsActive("UI/Explore/Gyro"));
			Session.Contains("rot=(82.5, 0.0, 0.0)", s.Show("VRCamera"));
		}
	}

	[Fact]
	public void AnUpsideDownCameraTwistsBack()
	{
		using (Session s = Explore())
		{
			// (0, 0, 1, 0) is a half turn about z that leaves the rig upside down; within a second
			// it rolls back to 0, printed as 0 or 360.
			HoldUpright(s);
			s.Run("drag " + Pad + " 0 0");
			object rig = s.Call("Host", "Find", "VRCamera");
			Turn(s, rig.GetType().GetProperty("transform").GetValue(rig), "rotation", 0f, 0f, 1f, 0f);
			s.Run("wait 1");
			Session.Matches(@"rot=\(-?0\.0, 0\.0, (0\.0|360\.0)\)", s.Show("VRCamera"));
		}
	}

	[Fact]
	public void ATapOnACreatureOpensTheViewerAndHomeGoesToLanding()
	{
		using (Session s = Explore())
		{
			// The viewer hides the explore UI and the camera rig, and closing it brings both back.
			s.Run("tap VR/Zebra");
			Session.Contains("text=\"Zebra\"", s.Show("UI/Viewer/InfoPanels/Name"));
			Assert.False(s.IsActive("VR/Lion/TapMe"));
			Assert.False(s.IsActive("UI/Explore"));
			Assert.False(s.IsActive("VRCamera"));
			s.Run("click UI/Viewer/Close", "wait 0.1");
			Assert.True(s.IsActive("UI/Explore"));
			Assert.True(s.IsActive("VRCamera"));
			// Home passes through MemoryDumpScene to Landing, and the static pinch handler is
			// cleared on the way out.
			Session.Matches(@"\[scene\] MemoryDumpScene[\s\S]*\[scene\] Landing", s.Run("click UI/Explore/Home", "wait 1"));
			Assert.Null(s.Get("FingerGestures", "OnPinchMove"));
		}
	}

	[Fact]
	public void MenusHideThePadAndZoomAndATapWaitsForTheTutorial()
	{
		using (Session s = new Session("VRMode"))
		{
			// The pad stays hidden behind the unlock and the tutorial, and a tap on a creature
			// waits until the tutorial is closed.
			Assert.False(s.IsActive(Pad));
			s.Run("found VRTracking/Marker", "click UI/Unlocked/OK", "tap VR/Lion");
			Assert.False(s.IsActive("UI/Viewer"));
			Assert.True(s.IsActive("VR/Lion/TapMe"));
			Assert.False(s.IsActive("UI/Explore/Zoom"));
			s.Run("click UI/Tutorial/OK");
			Assert.True(s.IsActive(Pad));
			Assert.True(s.IsActive("UI/Explore/Zoom"));
		}
	}
}
