/*
 * Drives the pen scene through Session command strings (taps, clicks, waits, sends) and checks
 * objects with Show and IsActive, covering quests, the shop's refusals, medal progress, the funded
 * release, easter eggs and the VR camera. Each test first saves preferences with the Pref and Stat
 * helpers imported from PenModeTests, so they are in place when the pen comes up. It then calls
 * Enter, which walks the menus and seeds the random quest pick. Buy opens a shop tab and clicks a
 * product, and many assertions search the text Run returns, such as printed sounds and medal
 * lines.
 */
using Xunit;
using static PenModeTests;

/// <summary>The pet pen, issue 10: quests and the caretaker, medals, the release, easter eggs and the VR camera.</summary>
public class PenCareTests
{
	/// <summary>
	/// Root of the objects that quest 0 spawns in the small gazelle pen; only the first test asks
	/// for that quest.
	/// </summary>
	const string Quest = "Pens/Gazelle/Small/Quest0/";

	[Fact]
	public void ATapQuestSpawnsItsTappablesRaisesTheAlertAndCompletesOnTheLastTap()
	{
		using (Session s = new Session("PenMode"))
		{
			// Quest 0 is requested, so the caretaker's bubble opens with the tap icon and the
			// alert as soon as the pen is up.
			Enter(s, "Gazelle", "VR", 0);
			Assert.Contains("\"What a mess!\"", s.Show("UI/PenGUI/Caretaker/Bubble/Title"));
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Bubble/Icons/Tap"));
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Exclamation"));
			Assert.Contains("pos=(1.5, 0.0, 1.5)", s.Show(Quest + "Flies(Clone)"));
			// A rock needs several taps: the first only plays the multi-tap sound and leaves it in
			// place, and two more taps are sent below.
			Assert.Equal("[sound] multi tap\n", s.Run("tap \"" + Quest + "Rock(Clone)\""));
			Assert.True(s.IsActive(Quest + "Rock(Clone)"));
			s.Run("tap \"" + Quest + "Rock(Clone)\"", "tap \"" + Quest + "Rock(Clone)\"", "tap \"" + Quest + "Poop(Clone)\"");
			// The alert stays while any tappable remains; the flies are the last one left here, so
			// their tap completes the quest.
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Exclamation"));
			// The short wait lets the completion hide the alert and the bubble before they are
			// checked.
			Assert.Contains("[sound] tapped", s.Run("tap \"" + Quest + "Flies(Clone)\"", "wait 0.1"));
			Assert.False(s.IsActive("UI/PenGUI/Caretaker/Exclamation"));
			Assert.False(s.IsActive("UI/PenGUI/Caretaker/Bubble"));
			// Sleeping after a finished quest starts the next one.
			s.Run("tap Pens/Gazelle/Small/SleepingCollider", "wait 3");
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Exclamation"));
			// Two caretaker taps reopen the bubble; the next quest comes from the seeded random
			// sequence, so only a non-empty title is checked.
			s.Run("click UI/PenGUI/Caretaker/Tap", "click UI/PenGUI/Caretaker/Tap");
			Assert.Matches("text=\".+\"", s.Show("UI/PenGUI/Caretaker/Bubble/Title"));
		}
	}

	[Fact]
	public void OnlyTheProductThatSolvesTheProblemIsSoldAndBuyingItSolvesIt()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "PenPlayerCoins", 100f);
			// Quest 1 is the sick animal, and 100 coins cover the medicine.
			Enter(s, "Gazelle", "VR", 1);
			Assert.True(s.IsActive("Pens/Gazelle/Small/Quest1/Sick"));
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Bubble/Icons/Medicine"));
			// Each row holds a shop tab, a product the current problem doesn't call for, and the
			// refusal the notification should show.
			string[][] refused = { new[] { "FirstAid", "ShopVet", "Your animal isn't hurt." }, new[] { "Repair", "Toy", "The toy isn't broken." }, new[] { "Repair", "Camera", "The camera isn't broken." }, new[] { "Repair", "Fence", "The fence isn't broken." } };
			foreach (string[] r in refused)
			{
				// Clicking a tab toggles its item area, so each pass opens it here and closes it
				// at the end, leaving the shop closed for the next row and for Buy.
				s.Run("click " + Shop + r[0]);
				Assert.Contains("[sound] purchase fail", s.Run("click " + Shop + "Area/" + r[0] + "Items/" + r[1]));
				Assert.Contains("\"" + r[2] + "\"", s.Show("UI/PenGUI/Notification/Label"));
				s.Run("click " + Shop + r[0]);
			}
			// The right product solves the problem and awards a medal; coins go from 100 to 80, so
			// the medicine costs 20 here.
			Assert.Contains("Medal earned: DoctorKnowsBest", Buy(s, "FirstAid", "Medicine"));
			// The sick object and the alert are cleared only after a short wait, not within the
			// click.
			s.Run("wait 0.1");
			Assert.False(s.IsActive("Pens/Gazelle/Small/Quest1/Sick"));
			Assert.False(s.IsActive("UI/PenGUI/Caretaker/Exclamation"));
			Assert.Contains("\"80\"", s.Show("UI/PenGUI/Regular/Coins"));
		}
	}

	[Fact]
	public void MedalsProgressByStepsOrAtOnceAndAreKeptAcrossRestarts()
	{
		// Not in a using block: this session is replaced by its restart below, which keeps the
		// saved preferences.
		Session s = new Session("PenMode");
		Pref(s, "PenPlayerCoins", 200f);
		Stat(s, "Gazelle_Hunger", 0f, 0);
		Enter(s, "Gazelle");
		// A salad earns its medal at once; grass counts toward LunchTime in steps, and this first
		// grass purchase does not earn it yet.
		Assert.Contains("Medal earned: AFullPlate", Buy(s, "Food", "Herbivore/FoodSalad"));
		Assert.DoesNotContain("LunchTime", Buy(s, "Food", "Herbivore/FoodGrass"));
		// A medal prints a line with its identifier and shows a spaced name in the notification,
		// which slides in and, 11.5 s later, out.
		Assert.Contains("Medal earned: StuntDouble", s.Run("tap Pens/Gazelle/Small/Trampoline"));
		Assert.Contains("\"Medal earned: Stunt Double\"", s.Show("UI/PenGUI/Notification/Label"));
		Assert.Contains("anim=Caretaker_Notification_In", s.Show("UI/PenGUI/Notification"));
		Assert.Contains("anim=Caretaker_Notification_Out", s.Run("wait 11.5", "show UI/PenGUI/Notification"));
		using (s = s.Restart("PenMode"))
		{
			Enter(s, "Gazelle");
			// After the restart StuntDouble is not earned again, and the grass count carries on:
			// two more purchases earn nothing and the next, the fourth overall, earns LunchTime.
			Assert.DoesNotContain("Medal earned", s.Run("tap Pens/Gazelle/Small/Trampoline"));
			Assert.DoesNotContain("Medal earned", Buy(s, "Food", "Herbivore/FoodGrass") + Buy(s, "Food", "Herbivore/FoodGrass"));
			Assert.Contains("Medal earned: LunchTime", Buy(s, "Food", "Herbivore/FoodGrass"));
		}
	}

	[Fact]
	public void AFundedReleaseRunsTheAnimalsOutResetsThePenAndCountsTheRelease()
	{
		using (Session s = new Session("PenMode"))
		{
			// A value of 1 here lets Enter go straight into the lion's pen without a card scan;
			// the mate and baby give the release scene all three animals.
			Pref(s, "Lion_IsLocked", 1);
			Pref(s, "Lion_MateAdded", 1);
			Pref(s, "Lion_BabyAdded", 1);
			Pref(s, "PenPlayerCoins", 100f);
			// Stats saved an hour in the future, as if the clock moved back; after the release,
			// hunger reads 0.25 whatever was saved.
			Stat(s, "Lion_Hunger", 1f, -1);
			Stat(s, "Lion_Cleanliness", 1f, -1);
			s.Run("wait 3", "key Alpha7");
			Enter(s, "Lion");
			// With no earlier release FundRelease costs 100, all the coins set above; once the
			// release is counted, the next price shows 120, a fifth more.
			Buy(s, "Upgrade", "FundRelease");
			// The release GUI and scene replace the regular ones after 4.4 s; then come the roar,
			// the cheer with the baby shown, two fade messages and, 7 s later, the pen again.
			s.Run("wait 4.4");
			Assert.True(s.IsActive("UI/PenGUI/Release"));
			Assert.False(s.IsActive("UI/PenGUI/Regular"));
			Assert.Contains("pos=(0.0, 0.0, 4.0)", s.Show("Release/Scene/Lion/Lion"));
			Assert.Contains("anim=open", s.Show("Release/Scene/Gate"));
			Assert.Contains("[sound] Lion roar", s.Run("wait 1.1"));
			Assert.Contains("[sound] release cheer", s.Run("wait 1.2"));
			Assert.True(s.IsActive("Release/Scene/Lion/Baby"));
			Assert.Contains("\"Löwe ist wieder frei!\"", s.Run("wait 1.2", "show UI/Fade/Message"));
			Assert.Contains("\"Zeit für einen neuen Löwe um den du dich kümmern kannst!\"", s.Run("wait 4", "show UI/Fade/Message"));
			s.Run("wait 7");
			Assert.False(s.IsActive("Release"));
			Assert.True(s.IsActive("UI/PenGUI/Regular"));
			// The reset removes the mate and unblocks AddMate, so the pen starts over as for a new
			// animal.
			Assert.False(s.IsActive("Pens/Lion/Mate"));
			Assert.Contains("value=0.25", s.Show(Stats + "Hunger"));
			s.Run("click " + Shop + "Upgrade");
			Assert.Contains("\"Preis: 120\"", s.Show(Shop + "Area/UpgradeItems/FundRelease/Cost"));
			Assert.False(s.IsActive(Shop + "Area/UpgradeItems/AddMate/Blocker"));
		}
	}

	[Fact]
	public void EasterEggsAskFirstThenPlayTheirNodesTheBallFliesToTheGoalAndTheMaestroPlays()
	{
		using (Session s = new Session("PenMode"))
		{
			Enter(s, "Gazelle");
			const string egg = "Pens/Gazelle/Small/EasterEgg";
			s.Run("tap " + egg);
			Assert.Contains("\"Do you want to see a dance?\"", s.Show("UI/EggPrompt/Screen/Question"));
			// Answering No closes the prompt without playing, so the egg has to be tapped again to
			// ask once more.
			s.Run("click UI/EggPrompt/Screen/No", "tap " + egg, "click UI/EggPrompt/Screen/Yes");
			Assert.Contains("anim=Dance", s.Show(egg));
			// Sent directly, the TriggerNode messages play the song, swap Idle for Show, spawn
			// confetti and fly the bird; nodes are addressed by index, and 3 is not sent.
			string printed = s.Run("send " + egg + " TriggerNode 0", "send " + egg + " TriggerNode 1", "send " + egg + " TriggerNode 2", "send " + egg + " TriggerNode 4");
			Assert.Contains("[sound] egg song", printed);
			Assert.True(s.IsActive(egg + "/Show"));
			Assert.False(s.IsActive(egg + "/Idle"));
			Assert.True(s.IsActive(egg + "/Confetti(Clone)"));
			Assert.Contains("anim=fly", s.Show(egg + "/Bird"));
			// Three seconds later the egg is back in its general loop with Show hidden.
			s.Run("wait 3");
			Assert.Contains("anim=GeneralLoop", s.Show(egg));
			Assert.False(s.IsActive(egg + "/Show"));

			const string ball = "Pens/Gazelle/Small/Ball";
			// The kick carries the ball to (3.5, 0, -3) within 2.6 s; a trigger with the goal
			// plays the cheer, then the goal sound, and 7 s later the ball is back at (1, 0, -3).
			Assert.Contains("[sound] ball kick", s.Run("tap " + ball, "wait 2.6"));
			Assert.Contains("pos=(3.5, 0.0, -3.0)", s.Show(ball));
			Assert.Contains("[sound] cheer\n[sound] goal", s.Run("trigger " + ball + " Pens/Gazelle/Small/Goal", "wait 7"));
			Assert.Contains("pos=(1.0, 0.0, -3.0)", s.Show(ball));
			Assert.Contains("[sound] maestro music", s.Run("tap Pens/Gazelle/Small/Maestro"));
		}
	}

	[Fact]
	public void TheVRCameraDragsWithinItsPitchPinchesInStepsAndEasesToTheFoodAndBack()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "PenPlayerCoins", 10f);
			Enter(s, "Gazelle");
			// Vertical drags tilt the pivot; drags far too large in either direction show the
			// pitch limits, 55 one way and 15 the other.
			s.Run("drag Pens/Gazelle/Small 0 -3000");
			Assert.Contains("rot=(55.0, 0.0, 0.0)", s.Show("VR/Pivot"));
			s.Run("drag Pens/Gazelle/Small 0 5000");
			Assert.Contains("rot=(15.0, 0.0, 0.0)", s.Show("VR/Pivot"));
			// Pinching in moves the camera along -z toward the pen in steps and stops at -15; two
			// pinches out reach -30.
			s.Run("pinch 100");
			Assert.Contains("pos=(0.0, 0.0, -18.7)", s.Show("VR/Pivot/Camera"));
			s.Run("pinch 100");
			Assert.Contains("pos=(0.0, 0.0, -15.0)", s.Show("VR/Pivot/Camera"));
			s.Run("pinch -100", "pinch -100");
			Assert.Contains("pos=(0.0, 0.0, -30.0)", s.Show("VR/Pivot/Camera"));
			// Ten coins are enough for the grass here. Feeding eases the pivot toward the food at
			// half scale, then back to the origin at full scale, keeping the pitch of 15. The
			// patterns allow either last digit because the ease is still moving when sampled.
			Buy(s, "Food", "Herbivore/FoodGrass");
			s.Run("wait 0.5");
			Assert.Matches(@"pos=\(1\.[45], 0\.0, 2\.[45]\) rot=\(15\.0, 0\.0, 0\.0\) scale=\(0\.5, 0\.5, 0\.5\)", s.Show("VR/Pivot"));
			s.Run("wait 1.5");
			Assert.Matches(@"pos=\(0\.[01], 0\.0, 0\.[01]\) rot=\(15\.0, 0\.0, 0\.0\) scale=\(1\.0, 1\.0, 1\.0\)", s.Show("VR/Pivot"));
		}
	}
}
