/*
 * Exercises the digital toys of the BookMode scene: toy targets found by Session commands, the
 * focus on one toy, the lock quiz and its saved answers, and toy mode driven from a tracked page.
 * Each test starts from BookModeTests.Book. Quiz tests tap a toy and wait two seconds before
 * clicking a lock, since the first quiz test shows that a lock clicked without a focused toy opens
 * nothing. Menu, Content and Toys are path prefixes for the toy menu, the quiz content and the
 * toy-mode controls.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The book's digital toys, their quiz and toy mode, as the example builds them.</summary>
public class DigitalToyTests
{
	const string Menu = "UI/DigitalToy/", Content = "UI/DigitalToy/Quiz/Content/", Toys = "UI/ToyMode/";

	[Fact]
	public void AFocusedToyStandsAloneOnTheGroundAndPlaysItsAnimations()
	{
		using (Session s = BookModeTests.Book())
		{
			// With two toys found, the toy menu replaces the tracking UI and each toy's inner
			// floor is hidden.
			s.Run("found LionToy", "found ElephantToy");
			Assert.True(s.IsActive("UI/DigitalToy"));
			Assert.Contains("innerFloor: active hidden", s.Show("LionToy/CullChamber/innerFloor"));
			Assert.False(s.IsActive("UI/Tracking"));
			// Tapping LionToy raises it onto its own ground at scale 1.5 and shrinks the other
			// toy's child to 0.5.
			Assert.Contains("[sound] toy up", s.Run("tap LionToy", "wait 2"));
			Assert.Contains("text=\"Lion\"", s.Show(Menu + "Selected"));
			Assert.Contains("scale=(0.5, 0.5, 0.5)", s.Show("ElephantToy/CullChamber/innerFloor/Child"));
			Assert.Contains("scale=(1.5, 1.5, 1.5)", s.Show("LionToy/Ground/CullChamber/innerFloor/Child"));
			Assert.False(s.IsActive("LionToy/TapMe"));

			string toy = "LionToy/Ground/CullChamber/innerFloor/Child/Lion toy";
			// Each button is paired with the sound it must print and the clip it must leave
			// playing. Idle and run expect the empty string, which Contains always finds, so for
			// those two only the clip is checked.
			foreach (var (button, sound, clip) in new[] { ("attack", "[sound] Lion attack", "attack_2"), ("roar", "[sound] Lion roar", "roar"), ("idle", "", "idle_1"), ("run", "", "run") })
			{
				Assert.Contains(sound, s.Run("click " + Menu + "Solo/" + button));
				Assert.Contains("anim=" + clip, s.Show(toy));
			}
			// After the solo buttons the menu's scrolling field reads (0.0, 1.0).
			Assert.Equal("(0.0, 1.0)", s.Get("DigitalToyUI", "scrolling").ToString());

			// ShowAll lowers the toy, restores the other toy's scale to 1, and removes the Lion's
			// ground.
			Assert.Contains("[sound] toy down", s.Run("click " + Menu + "Solo/ShowAll", "wait 2"));
			Assert.Contains("text=\"Tap a toy to play with it.\"", s.Show(Menu + "Selected"));
			Assert.Contains("scale=(1.0, 1.0, 1.0)", s.Show("ElephantToy/CullChamber/innerFloor/Child"));
			Assert.Contains("innerFloor: active hidden", s.Show("ElephantToy/CullChamber/innerFloor"));
			Assert.False(s.IsActive("LionToy/Ground"));

			// Once every toy is lost, the pause menu returns.
			s.Run("found ElephantToy", "lost ElephantToy", "lost LionToy", "wait 0.1");
			Assert.True(s.IsActive("UI/Pause"));
		}
	}

	[Fact]
	public void ALockAsksItsQuestionHintsAtAWrongAnswerAndAcceptsTheRightOne()
	{
		using (Session s = BookModeTests.Book())
		{
			s.Run("found LionToy");
			// The click prints nothing and opens no quiz content.
			Assert.Equal("", s.Run("click " + Menu + "Lock0"));
			Assert.False(s.IsActive(Content.TrimEnd('/')));

			s.Run("tap LionToy", "wait 2", "click " + Menu + "Lock0");
			Assert.Contains("text=\"A lion's powerful roar can be heard from?\"", s.Show(Content + "Question"));
			// Answers can come in any slot order, but labels are always lettered a) to d) by slot.
			// The right answer is therefore found by its text, and wrong is the next slot with
			// wraparound: with right at 3, wrong is (3 + 1) % 4 = 0.
			string[] answers = Enumerable.Range(0, 4).Select(i => s.Show(Content + "A" + i + "/Label")).ToArray();
			for (int i = 0; i < 4; i++) Assert.Contains("text=\"" + "abcd"[i] + ") ", answers[i]);
			int right = Array.FindIndex(answers, a => a.Contains(") 5 miles (8 km)\"")), wrong = (right + 1) % 4;

			// A wrong answer marks its slot Done and shows the hint, but leaves the quiz open.
			Assert.Contains("[sound] wrong answer", s.Run("click " + Content + "A" + wrong));
			Assert.True(s.IsActive(Content + "A" + wrong + "/Done"));
			Assert.Contains("text=\"The roar of a lion can be heard from a great distance but under 10 miles (16 km) away\"", s.Show(Content + "Hint/Label"));

			// The right answer closes the quiz, shows the win panel at alpha 1, and disables the
			// lock's collider and icon. After three seconds the win panel is back at alpha 0.
			Assert.Contains("[sound] right answer", s.Run("click " + Content + "A" + right));
			Assert.False(s.IsActive(Content.TrimEnd('/')));
			Assert.Contains("alpha=1", s.Show("UI/DigitalToy/Quiz/Win"));
			Assert.Contains("collider-off", s.Show(Menu + "Lock0"));
			Assert.False(s.IsActive(Menu + "Lock0/Icon"));
			s.Run("wait 3");
			Assert.Contains("alpha=0", s.Show("UI/DigitalToy/Quiz/Win"));
		}
	}

	[Fact]
	public void ASetOrderQuestionKeepsItsAnswersInOrder()
	{
		using (Session s = BookModeTests.Book())
		{
			s.Run("found ElephantToy", "tap ElephantToy", "wait 2", "click " + Menu + "Lock0");
			// This question lists its answers in a fixed order, so each slot's label is checked
			// exactly, and A0 is right.
			string[] expected = { "a) All of the These", "b) Foraging", "c) Digging", "d) Protection" };
			for (int i = 0; i < 4; i++) Assert.Contains("text=\"" + expected[i] + "\"", s.Show(Content + "A" + i + "/Label"));
			Assert.Contains("[sound] right answer", s.Run("click " + Content + "A0"));
		}
	}

	[Fact]
	public void AnAnsweredQuestionIsSavedReadBackAsAnsweredAndCountedInOptions()
	{
		using (Session s = BookModeTests.Book())
		{
			// A record of a question that the table does not hold is skipped on the next start.
			using (var w = new System.IO.BinaryWriter(System.IO.File.Create(s.DataPath + "/saved.q"))) { w.Write(7); w.Write("Cheetah".ToCharArray()); w.Write(0); }
			s.Run("found LionToy", "tap LionToy", "wait 2", "click " + Menu + "Lock0", "click " + Menu + "Lock1");
			// The test answers Lock1's question by locating the slot whose label ends in A
			// Protector.
			s.Run("click " + Content + "A" + Enumerable.Range(0, 4).First(i => s.Show(Content + "A" + i + "/Label").Contains(") A Protector")));
			// Restart keeps the data path, so the saved answer survives. Lock1 comes back without
			// its collider, Lock0 keeps one, and clicking Lock1 only logs the answered question.
			using (Session again = s.Restart("BookMode"))
			{
				again.Run("wait 3", "found LionToy", "tap LionToy", "wait 2");
				Assert.Contains("collider-off", again.Show(Menu + "Lock1"));
				Assert.Contains(" collider ", again.Show(Menu + "Lock0"));
				Assert.Contains("Already answered question Lion:1", again.Run("click " + Menu + "Lock1"));
				Assert.False(again.IsActive(Content.TrimEnd('/')));
				using (Session landing = again.Restart("Landing"))
				{
					// The Landing scene's options screen shows the answered count wrapped in red
					// colour markup.
					landing.Run("wait 3", "click UI/OpenOptions");
					Assert.Contains("[ff0000]2\"", landing.Show("UI/Options/AnsweredNumber"));
				}
			}
		}
	}

	[Fact]
	public void ToyModeShowsThePagesCreatureThatRoarsAttacksEatsAndFollowsTheJoystick()
	{
		using (Session s = BookModeTests.Book())
		{
			const string lion = "ToyParent/Lion", prefab = "Lion/Lion - Page - Toy(Clone)";
			// Toy mode hides the page prefab and its TapMe and shows only the found page's
			// creature under ToyParent.
			s.Run("found Lion", "click " + Toys + "Toggles/On");
			Assert.True(s.IsActive(lion));
			Assert.False(s.IsActive("ToyParent/Zebra"));
			Assert.False(s.IsActive(prefab));
			Assert.False(s.IsActive("Lion/TapMe"));
			Assert.Contains("[sound] Lion roar", s.Run("click " + Toys + "Actions/Roar"));
			Assert.Contains("[sound] Lion attack", s.Run("click " + Toys + "Actions/Attack", "wait 1"));

			// Feed spawns meat. About 0.4 seconds later the lion plays its eat clip and the meat
			// shows particles, and within the next three seconds it roars and the meat is gone.
			Assert.Contains("Food travel time", s.Run("click " + Toys + "Actions/Feed"));
			Assert.True(s.IsActive("Meat(Clone)"));
			s.Run("wait 0.4");
			Assert.Contains("anim=eat", s.Show(lion));
			Assert.True(s.IsActive("Meat(Clone)/Particles"));
			Assert.Contains("[sound] Lion roar", s.Run("wait 3"));
			Assert.Contains("no object at Meat(Clone)", s.Show("Meat(Clone)"));

			s.Run("click " + Toys + "Actions/Feed", "wait 0.5");
			Assert.True(s.IsActive("Meat(Clone)"));
			// Moving the joystick during a feed removes the meat, and a drag of 100 along x turns
			// the lion to 90 degrees.
			s.Run("drag " + Toys + "Actions/Joystick 100 0");
			Assert.Contains("no object at Meat(Clone)", s.Show("Meat(Clone)"));
			Assert.Contains("rot=(-0.0, 90.0, 0.0)", s.Show(lion));

			// Switching toy mode off hides the ToyParent creature and brings back the page prefab.
			s.Run("click " + Toys + "Toggles/Off");
			Assert.False(s.IsActive(lion));
			Assert.True(s.IsActive(prefab));
		}
	}
}
