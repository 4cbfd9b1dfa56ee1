/*
 * Holds the helpers the pen tests share and the tests for entering the pen, its stats, shop, bath,
 * animal controls and coins. Pref and Stat write PlayerPrefs through Session.Call before the pen
 * loads. Enter walks the menus and seeds Unity's random generator just before the caretaker is
 * chosen, and Buy opens a shop tab and clicks a product. PenCareTests imports these helpers
 * statically, so their signatures and defaults serve both classes.
 */
using System;
using Xunit;

/// <summary>The pet pen, issue 9: choosing an animal, its stats, the shop, the bath, the animal and the coins.</summary>
public class PenModeTests
{
	/// <summary>
	/// Path prefixes; callers append the tab, area and product names.
	/// </summary>
	public const string Shop = "UI/PenGUI/Regular/Shop/";
	public const string Stats = "UI/PenGUI/Regular/Stats/";

	/// <summary>Saves a preference as the game would (int, float or string).</summary>
	internal static void Pref(Session s, string key, object value)
	{
		// The setter follows the boxed runtime type: int goes to SetInt, float to SetFloat, and
		// anything else, a double such as 100.0 included, to SetString.
		s.Call("UnityEngine.PlayerPrefs", value is int ? "SetInt" : value is float ? "SetFloat" : "SetString", key, value);
	}

	/// <summary>A saved hunger or cleanliness level, set that many hours ago (negative: a clock moved back).</summary>
	internal static void Stat(Session s, string key, float value, double hoursAgo)
	{
		// The value and its time are saved under the key plus LastValue and plus DateTime; the
		// time is a DateTime.ToBinary value written as a string.
		Pref(s, key + "LastValue", value);
		// hoursAgo is subtracted, so 2 saves a time two hours back and -1 a time one hour ahead.
		Pref(s, key + "DateTime", DateTime.Now.AddHours(-hoursAgo).ToBinary().ToString());
	}

	/// <summary>
	/// Goes through the menus with an unlocked animal (after the language table has loaded), seeding
	/// the random pick so that the pen starts with that quest (the broken toy unless told).
	/// </summary>
	internal static string Enter(Session s, string animal, string mode = "VR", int quest = 3)
	{
		// The wait lets the language table load before the first click; the card question is
		// answered Yes.
		string printed = s.Run("wait 3", "click UI/MainMenu/" + animal, "click UI/PenMenus/DoYouHaveThisCard/Yes", "click UI/PenMenus/ARVR/" + mode);
		int seed = 0;
		while (new Random(seed).NextInt64(6) != quest) seed++;
		s.Call("UnityEngine.Random", "InitState", seed);
		// The 2 s wait lets the pen come up; the returned text joins the output of both runs.
		return printed + s.Run("click UI/PenMenus/Caretaker/Male", "wait 2");
	}

	/// <summary>Opens the category's tab and clicks the product.</summary>
	internal static string Buy(Session s, string category, string product)
	{
		// Buy expects the tab to be closed, since clicking it toggles the item area.
		return s.Run("click " + Shop + category, "click \"" + Shop + "Area/" + category + "Items/" + product + "\"");
	}

	[Fact]
	public void ALockedAnimalIsUnlockedByScanningItsCardAndItsPenComesUp()
	{
		using (Session s = new Session("PenMode"))
		{
			// The lion starts locked, so picking it asks for its card; Yes leads to the scan
			// prompt, which shows only the lion's icon.
			s.Run("wait 3", "click UI/MainMenu/Lion");
			Assert.Contains("\"Do you have this card?\"", s.Show("UI/PenMenus/DoYouHaveThisCard/Title"));
			s.Run("click UI/PenMenus/DoYouHaveThisCard/Yes");
			Assert.True(s.IsActive("UI/PenMenus/AnimalScan/CameraPrompt"));
			Assert.True(s.IsActive("UI/PenMenus/AnimalScan/Icons/Lion"));
			Assert.False(s.IsActive("UI/PenMenus/AnimalScan/Icons/Zebra"));
			// Finding the card target unlocks the animal, and PenAnimalStats.CreatureUnlocked then
			// reports it for the nested enum value.
			s.Run("found Cards/Lion");
			Assert.True(s.IsActive("UI/PenMenus/Unlocked"));
			Assert.Equal(true, s.Call("PenAnimalStats", "CreatureUnlocked", Enum.Parse(s.Type("PenModeController+SelectedPenCreature"), "Lion")));
			// Saved before continuing so the pen brings up the mate; no baby was saved, so it
			// stays hidden.
			Pref(s, "Lion_MateAdded", 1);
			s.Run("click UI/PenMenus/Unlocked/Continue", "click UI/PenMenus/ARVR/AR", "click UI/PenMenus/Caretaker/Female");
			Assert.Contains("anim=walk", s.Show("Pens/Lion/Lion"));
			Assert.True(s.IsActive("UI/PenGUI/Caretaker/Female"));
			Assert.False(s.IsActive("UI/PenGUI/Caretaker/Male"));
			// A newly unlocked animal starts with hunger and happiness at 0.6.
			Assert.Contains("value=0.6", s.Show(Stats + "Hunger"));
			Assert.Contains("value=0.6", s.Show(Stats + "Happy"));
			s.Run("wait 2");
			Assert.Contains("pos=(1.5, 0.0, 1.5)", s.Show("Pens/Lion/Lion"));
			Assert.True(s.IsActive("Pens/Lion/Mate"));
			Assert.False(s.IsActive("Pens/Lion/Baby"));
			// In AR mode, losing the card target hides the pen and its GUI.
			s.Run("lost Cards/Lion");
			Assert.False(s.IsActive("Pens/Lion"));
			Assert.False(s.IsActive("UI/PenGUI"));
		}
	}

	[Fact]
	public void WithoutTheCardALockedAnimalGoesToThePurchaseWhichStaysUnpaid_BackLeadsToAnother()
	{
		using (Session s = new Session("PenMode"))
		{
			// Without the card the purchase screen opens; the store answers unpaid by default, so
			// Buy ends at PurchaseFail.
			s.Run("wait 3", "click UI/MainMenu/Zebra", "click UI/PenMenus/DoYouHaveThisCard/No", "click UI/PenMenus/IAP/Buy", "wait 1");
			Assert.True(s.IsActive("UI/Store/Menu/PurchaseFail"));
			s.Run("click UI/Store/Menu/PurchaseFail/OK", "wait 1");
			Assert.True(s.IsActive("UI/PenMenus/IAP"));
			Assert.False(s.IsActive("UI/PenMenus/IAPSuccess"));
			Assert.Equal(false, s.Call("PenAnimalStats", "CreatureUnlocked", Enum.Parse(s.Type("PenModeController+SelectedPenCreature"), "Zebra")));
			// Back leads to another animal.
			s.Run("click UI/PenMenus/Back", "click UI/MainMenu/Gazelle", "click UI/PenMenus/DoYouHaveThisCard/Yes", "click UI/PenMenus/ARVR/VR", "click UI/PenMenus/Caretaker/Male", "wait 0.5");
			Assert.True(s.IsActive("Pens/Gazelle/Small"));
		}
	}

	[Fact]
	public void HungerAndCleanlinessDecayByTheHourAndHappinessIsTheirMeanOrZeroBelowAFifth()
	{
		using (Session s = new Session("PenMode"))
		{
			// Worked decay: hunger of 0.3 saved two hours ago reads 0.133, a loss of 1/12 an hour;
			// cleanliness of 0.9 saved six hours ago reads 0.65, a loss of 1/24 an hour.
			Stat(s, "Gazelle_Hunger", 0.3f, 2);
			Stat(s, "Gazelle_Cleanliness", 0.9f, 6);
			Pref(s, "PenPlayerCoins", 100f);
			Enter(s, "Gazelle");
			Assert.Contains("value=0.133", s.Show(Stats + "Hunger"));
			Assert.Contains("value=0.65", s.Show(Stats + "Clean"));
			// Happiness is 0 because hunger, at 0.133, is below a fifth; the trailing space keeps
			// this from matching values such as 0.5.
			Assert.Contains("value=0 ", s.Show(Stats + "Happy"));
			Buy(s, "Food", "Herbivore/FoodFruit");
			s.Run("wait 1.1");
			// Fruit adds 0.3, so hunger is 0.433 and happiness becomes the mean (0.433 + 0.65) / 2
			// = 0.542.
			Assert.Contains("value=0.433", s.Show(Stats + "Hunger"));
			Assert.Contains("value=0.542", s.Show(Stats + "Happy"));
		}
	}

	[Fact]
	public void TheShopChargesItsPricePlusAFifthPerReleaseAndAppliesWhatIsBought()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "Lion_IsLocked", 1);
			// Two earlier releases raise prices by two fifths: the steak's 35 is 25 plus 40%, and
			// 2000 - 35 leaves 1965.
			Pref(s, "Lion_Released", 2);
			Pref(s, "PenPlayerCoins", 2000f);
			Enter(s, "Lion");
			s.Run("click " + Shop + "Food");
			// A carnivore sees only the carnivore food group.
			Assert.True(s.IsActive(Shop + "Area/FoodItems/Carnivore"));
			Assert.False(s.IsActive(Shop + "Area/FoodItems/Herbivore"));
			Assert.Contains("\"Cost: 35\"", s.Show(Shop + "Area/FoodItems/Carnivore/FoodSteak/Cost"));
			s.Run("click " + Shop + "Food");
			Assert.False(s.IsActive(Shop + "Area"));
			string bought = Buy(s, "Food", "Carnivore/FoodSteak");
			Assert.Contains("[sound] Lion eat", bought);
			Assert.Contains("[sound] purchase", bought);
			Assert.Contains("\"1965\"", s.Show("UI/PenGUI/Regular/Coins"));
			// A baby is refused until a mate is bought; the refusal plays the fail sound and shows
			// its reason.
			string refused = Buy(s, "Upgrade", "AddBaby");
			Assert.Contains("[sound] purchase fail", refused);
			Assert.Contains("\"Your animal needs a mate first.\"", s.Show("UI/PenGUI/Notification/Label"));
			// The Upgrade tab is still open from the refused purchase, so the mate is clicked
			// directly.
			s.Run("click " + Shop + "Area/UpgradeItems/AddMate");
			Buy(s, "Upgrade", "AddBaby");
			Assert.True(s.IsActive("Pens/Lion/Mate"));
			Assert.True(s.IsActive("Pens/Lion/Baby"));
			// About a second after purchase the bigger pen swaps Small for Large; the mate, the
			// baby and the pen together take 1400 of the 1965 coins.
			Buy(s, "Upgrade", "BiggerPen");
			s.Run("wait 1.1");
			Assert.True(s.IsActive("Pens/Lion/Large"));
			Assert.False(s.IsActive("Pens/Lion/Small"));
			Assert.Contains("\"565\"", s.Show("UI/PenGUI/Regular/Coins"));
		}
	}

	[Fact]
	public void BuyingWithTooFewCoinsChangesNothingButOpensTheNotEnoughScreen()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "PenPlayerCoins", 5f);
			Enter(s, "Gazelle");
			// Five coins are not enough for grass: the fail sound plays, the animal doesn't eat,
			// the not-enough screen opens, and coins and hunger stay as they were.
			string printed = Buy(s, "Food", "Herbivore/FoodGrass");
			Assert.Contains("[sound] purchase fail", printed);
			Assert.DoesNotContain("eat", printed);
			Assert.True(s.IsActive("UI/CoinShop/NotEnough"));
			Assert.Contains("\"5\"", s.Show("UI/PenGUI/Regular/Coins"));
			Assert.Contains("value=0.5 ", s.Show(Stats + "Hunger"));
		}
	}

	[Fact]
	public void TheBathIsScrubbedAndRinsedForFiveSecondsEachAndSavesTheAnimalClean()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "PenPlayerCoins", 100f);
			Enter(s, "Gazelle");
			// The bath starts about a second after purchase, hiding the regular GUI and showing a
			// finger hint until the first scrub.
			Buy(s, "Clean", "BathSpa");
			s.Run("wait 1.1");
			Assert.True(s.IsActive("UI/PenGUI/Bath/Finger"));
			Assert.False(s.IsActive("UI/PenGUI/Regular"));
			const string scrub = "drag Bath/Scene/Gazelle/Body 100 0";
			s.Run(scrub);
			Assert.False(s.IsActive("UI/PenGUI/Bath/Finger"));
			// Each scrub drag adds 1/30 to the meter (0.033), so 30 drags in all finish scrubbing
			// and switch to rinsing; the loop stops early if the switch comes sooner.
			Assert.Contains("value=0.033", s.Show("UI/PenGUI/Bath/Meter"));
			for (int i = 0; i < 29 && s.IsActive("UI/PenGUI/Bath/Scrub"); i++) s.Run(scrub);
			Assert.True(s.IsActive("UI/PenGUI/Bath/Rinse"));
			string printed = "";
			// Rinsing takes up to 31 more drags; finishing plays the clean sound, earns
			// SweetSmelling, empties the meter and shows particles, and 2.2 s later the pen
			// returns with cleanliness at 1.
			for (int i = 0; i < 31 && !s.IsActive("UI/PenGUI/Bath/Clean"); i++) printed += s.Run(scrub);
			Assert.Contains("[sound] clean", printed);
			Assert.Contains("Medal earned: SweetSmelling", printed);
			Assert.Contains("value=0 ", s.Show("UI/PenGUI/Bath/Meter"));
			Assert.True(s.IsActive("Bath/Scene/CleanParticles"));
			s.Run("wait 2.2");
			Assert.True(s.IsActive("UI/PenGUI/Regular"));
			Assert.False(s.IsActive("Bath/Scene"));
			Assert.Contains("value=1 ", s.Show(Stats + "Clean"));
		}
	}

	[Fact]
	public void TheAnimalAttacksSleepsUntilTheJoystickMovesAndWalksByTheJoystick()
	{
		using (Session s = new Session("PenMode"))
		{
			Pref(s, "PenPlayerCoins", 200f);
			Enter(s, "Gazelle");
			// Idle picks one of three variants, so any of them is accepted.
			Assert.Matches("anim=idle_[123]", s.Show("Pens/Gazelle/Gazelle"));
			Assert.Contains("[sound] Gazelle attack", s.Run("tap Pens/Gazelle/Gazelle"));
			Assert.Contains("anim=attack", s.Show("Pens/Gazelle/Gazelle"));
			// Tapping the sleeping spot puts the animal to sleep after 3 s; a joystick drag wakes
			// it and walks it, here to (1.5, 0, 1.5) in 2 s and then back to an x below 1.
			s.Run("tap Pens/Gazelle/Small/SleepingCollider", "wait 3");
			Assert.Contains("anim=sleep", s.Show("Pens/Gazelle/Gazelle"));
			s.Run("drag UI/PenGUI/Regular/Joystick 200 0", "wait 2");
			Assert.Contains("pos=(1.5, 0.0, 1.5)", s.Show("Pens/Gazelle/Gazelle"));
			s.Run("drag UI/PenGUI/Regular/Joystick -200 0");
			Assert.Matches(@"pos=\(0\.\d, 0\.0, 1\.5\)", s.Show("Pens/Gazelle/Gazelle"));
			// A mate comes at a walk point; tapped in VR it attacks and shows its view for 5 s.
			Buy(s, "Upgrade", "AddMate");
			Assert.Contains("[sound] Gazelle attack", s.Run("tap Pens/Gazelle/Mate"));
			Assert.True(s.IsActive("Pens/Gazelle/Mate/MateCam"));
			s.Run("wait 5.1");
			Assert.False(s.IsActive("Pens/Gazelle/Mate/MateCam"));
		}
	}

	[Fact]
	public void MinigameAndCoinShopEarningsAddToTheSavedCoinsThatTheGuiShows()
	{
		using (Session s = new Session("PenMode"))
		{
			Enter(s, "Gazelle");
			// AddCoins raises the saved total to 50, which the GUI shows.
			s.Call("PenPlayerStats", "AddCoins", 50f);
			// The default unpaid answer makes the coin purchase fail, leaving 50.
			s.Run("click UI/PenGUI/Regular/BuyCoins", "click UI/CoinShop/BuyCoins/Buy", "wait 1");
			s.Run("click UI/Store/Menu/PurchaseFail/OK");
			Assert.Contains("\"50\"", s.Show("UI/PenGUI/Regular/Coins"));
			// With the store answering Paid, the success screen opens, but the coins arrive only
			// when the chest is opened: 50 + 1000 = 1050.
			s.Set("Prime31.GoogleIAB", "answer", "Paid");
			s.Run("click UI/CoinShop/BuyCoins/Buy", "wait 1", "click UI/Store/Menu/PurchaseSuccessful/OK");
			Assert.True(s.IsActive("UI/CoinShop/Success"));
			Assert.Contains("\"50\"", s.Show("UI/PenGUI/Regular/Coins"));
			s.Run("click UI/CoinShop/Success/OpenChest");
			Assert.Contains("\"1050\"", s.Show("UI/PenGUI/Regular/Coins"));
			Assert.Contains("[scene] FalldownGame", s.Run("click UI/PenGUI/Regular/Games", "click UI/Games/FalldownGame"));
		}
	}
}
