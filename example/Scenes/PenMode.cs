// The pet pen: the menus that choose an animal (card check, card scan, purchase, caretaker, AR or
// VR), the minigame screen, the pen GUI (stats, coins, shop, caretaker, joystick, bath and release
// GUIs), the coin shop, the easter egg prompt, the fade panel, the VR camera, the animal-card image
// targets, one PenParent per animal (PenModeParts.cs), the release scene and the bath.
using System;
using System.Linq;
using UnityEngine;
using Vuforia;

public static partial class PenMode
{
	/// <summary>The pen's animals, named as PenModeController.SelectedPenCreature names them.</summary>
	static readonly string[] animals = Enum.GetNames(typeof(PenModeController.SelectedPenCreature));

	/// <summary>Only the bath camera draws this layer, so touches in the bath go through it.</summary>
	const int BathLayer = 8;

	static PenModeController.SelectedPenCreature Creature(string name)
	{
		return (PenModeController.SelectedPenCreature)Enum.Parse(typeof(PenModeController.SelectedPenCreature), name);
	}

	/// <summary>
	/// The world: PenMode (controller, medals, quests), VR, ARCamera, Cards/ANIMAL, Pens/ANIMAL,
	/// Release and Bath; the UI: MainMenu, PenMenus, Games, CoinShop, PenGUI, EggPrompt and Fade.
	/// </summary>
	public static void Scene()
	{
		StartScenes.Persistent();
		Transform ui = Build.UI().transform;
		Purchases.Store(ui);
		GameObject root = Build.Obj("PenMode");
		PenModeController pen = root.Add<PenModeController>();
		pen.medalController = root.Add<PenMedals>();
		pen.questcontroller = root.Add<PenQuestController>();
		// The VR camera comes first, so that while it is on it is Camera.main, as the pen's taps expect.
		pen.vrController = VR();
		Camera ar = Build.WorldCamera("ARCamera", new Vector3(0f, 12f, -14f));
		ar.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
		ar.cullingMask &= ~(1 << BathLayer);
		Transform cards = Build.Obj("Cards").transform;
		pen.animalCards = animals.Select(a => (TrackableBehaviour)Build.Obj(a, cards).Add<TrackableBehaviour>(t => t.mTrackableName = a)).ToArray();

		GameObject games = Build.Obj("Games", ui);
		PenGameSelectionScreen gameScreen = games.Add<PenGameSelectionScreen>();
		string[] gameNames = Enum.GetNames(typeof(PenGameSelectionScreen.PenSelectedGame)).Skip(1).ToArray();
		for (int i = 0; i < gameNames.Length; i++) Build.Button(games.transform, gameNames[i], gameScreen, "LoadGame", -450f + 300f * i, 0f);
		Build.Button(games.transform, "Close", gameScreen, "Close", 0f, -300f);
		games.SetActive(false);
		pen.penMenus = Menus(ui, pen, gameScreen);

		PenCoinShop coinShop = CoinShop(ui);
		GameObject gui = pen.penGUI = Build.Obj("PenGUI", ui);
		PenModeGUI stats = gui.Add<PenModeGUI>();
		GameObject regular = Build.Obj("Regular", gui.transform);
		stats.coinsLabel = Build.Label(regular.transform, "Coins", "", 250f, 470f);
		Build.Button(regular.transform, "BuyCoins", coinShop, "PromptBuyCoinsScreen", 450f, 470f);
		Build.Button(regular.transform, "Games", null, null, -350f, 470f).Add<AuthHideShow>(h => h.show = new[] { games });
		PenShop shop = Shop(regular.transform, pen.questcontroller);
		Bars(regular.transform, stats, shop);
		ViewerScene.Joystick(regular.transform, "Joystick");
		Caretaker(gui.transform);
		GameObject releaseGUI = Build.Obj("Release", gui.transform).Off();
		GameObject bathGUI = Build.Obj("Bath", gui.transform).Off();

		EggPrompt(ui);
		Fade(ui);
		PenReleaseAnimation release = Release(pen, regular, releaseGUI);
		Transform pens = Build.Obj("Pens").transform;
		pen.penParents = animals.Select(a => PenParent(pens, a, pen, release)).ToArray();
		pen.bathController = Bath(pen, regular, bathGUI);
		gui.SetActive(false);
	}

	public static void RegisterAssets() { }

	/// <summary>
	/// UI/MainMenu (a button per animal) and UI/PenMenus with its screens: DoYouHaveThisCard (Yes,
	/// No), AnimalScan (the camera prompt and a scan-unlock icon per animal), Unlocked (Continue),
	/// ARVR (AR, VR), Caretaker (Male, Female, each with its art), IAP (Buy, Restore) and IAPSuccess
	/// (Continue). The first three screens show the animal's card; Back returns to the main menu.
	/// </summary>
	static EnterPenMenus Menus(Transform ui, PenModeController pen, PenGameSelectionScreen gameScreen)
	{
		GameObject main = Build.Obj("MainMenu", ui);
		for (int i = 0; i < animals.Length; i++) Build.Button(main.transform, animals[i], pen, "SelectCreature", -600f + 300f * i, 0f);
		GameObject go = Build.Obj("PenMenus", ui);
		EnterPenMenus m = go.Add<EnterPenMenus>(x => { x.penController = pen; x.gameScreen = gameScreen; x.mainMenu = main; });
		m.DoYouHaveThisCardScreen = Screen(go, "DoYouHaveThisCard", m, "Yes", "DoYouHaveThisCard_Yes", "No", "DoYouHaveThisCard_No");
		Build.Text(m.DoYouHaveThisCardScreen.transform, "Title", "DoYouHaveThisCard", 0f, 400f);
		m.AnimalScanScreen = Screen(go, "AnimalScan", m);
		m.CameraPrompt = Build.Text(m.AnimalScanScreen.transform, "CameraPrompt", "ScanYourCard", 0f, 400f).gameObject;
		Transform icons = Build.Obj("Icons", m.AnimalScanScreen.transform, 0f, -300f).transform;
		m.penEntries = animals.Select(a => new PenMenuEntry { name = a, creatureEnum = Creature(a), cardTexture = Build.Picture(a + " card"), myScanUnlockIcon = Build.Obj(a, icons) }).ToArray();
		m.UnlockedScanScreen = Screen(go, "Unlocked", m, "Continue", "UnlockFinished");
		m.chooseARVRMode = Screen(go, "ARVR", pen, "AR", "SelectAR", "VR", "SelectVR");
		m.ChooseACaretakerScreen = Screen(go, "Caretaker", pen, "Male", "SelectMaleCaretaker", "Female", "SelectFemaleCaretaker");
		foreach (Transform b in m.ChooseACaretakerScreen.transform) Art(b, "Art", b.name + " caretaker");
		m.IAPScreen = Screen(go, "IAP", m, "Buy", "PurchaseAnimals", "Restore", "RestoreAnimals");
		m.IAPSuccessScreen = Screen(go, "IAPSuccess", m, "Continue", "UnlockFinished");
		m.cardTextures = new[] { m.DoYouHaveThisCardScreen, m.AnimalScanScreen, m.UnlockedScanScreen }.Select(s => Art(s.transform, "Card", null)).ToArray();
		Build.Button(go.transform, "Back", null, null, -850f, 450f).Add<AuthHideShow>(h => { h.hide = new[] { go }; h.show = new[] { main }; });
		go.SetActive(false);
		return m;
	}

	/// <summary>A screen with a row of buttons, given as pairs of name and the target's method.</summary>
	static GameObject Screen(GameObject parent, string name, MonoBehaviour target, params string[] buttons)
	{
		GameObject screen = Build.Obj(name, parent.transform);
		for (int i = 0; i < buttons.Length; i += 2) Build.Button(screen.transform, buttons[i], target, buttons[i + 1], 150f * (i - buttons.Length / 2 + 1), -300f);
		return screen;
	}

	/// <summary>A picture: a UI texture with a blank placeholder of that name.</summary>
	static UITexture Art(Transform parent, string name, string picture)
	{
		return Build.Obj(name, parent).Add<UITexture>(t => t.mainTexture = picture == null ? null : Build.Picture(picture));
	}

	/// <summary>UI/CoinShop: NotEnough (BuyCoins, Close), BuyCoins (Price, Buy, Close), Success (OpenChest, Ok, the chest and its particles).</summary>
	static PenCoinShop CoinShop(Transform ui)
	{
		GameObject go = Build.Obj("CoinShop", ui);
		PenCoinShop c = go.Add<PenCoinShop>();
		c.NotEnoughCoinsScreen = Screen(go, "NotEnough", c, "BuyCoins", "PromptBuyCoinsScreen", "Close", "Close");
		Build.Text(c.NotEnoughCoinsScreen.transform, "Title", "NotEnoughCoins", 0f, 200f);
		c.BuyCoinsScreen = Screen(go, "BuyCoins", c, "Buy", "BuyCoins", "Close", "Close");
		c.priceLabel = Build.Label(c.BuyCoinsScreen.transform, "Price", "", 0f, 200f);
		c.SuccessScreen = Screen(go, "Success", c, "OpenChest", "OpenChest", "Ok", "Close");
		c.SuccessButton_OpenChest = c.SuccessScreen.transform.Find("OpenChest").gameObject;
		c.SuccessButton_Ok = c.SuccessScreen.transform.Find("Ok").gameObject;
		GameObject chest = Build.Obj("Chest", c.SuccessScreen.transform);
		c.chestAnim = chest.Add<Animation>();
		c.particlesChestOpen = Build.Obj("OpenParticles", chest.transform).Add<ParticleSystem>();
		c.particlesChestClosed = Build.Obj("ClosedParticles", chest.transform).Add<ParticleSystem>();
		return c;
	}

	/// <summary>
	/// UI/PenGUI/Regular/Shop: a tab per category (with its highlight) and the Area with each
	/// category's items: the food lists (Carnivore, Herbivore), the soaps, first aid, repairs and
	/// upgrades.
	/// </summary>
	static PenShop Shop(Transform regular, PenQuestController quests)
	{
		GameObject go = Build.Obj("Shop", regular);
		go.Add<AudioSource>();
		PenShop shop = go.Add<PenShop>(s => { s.purchaseSuccessSound = Build.Clip("purchase"); s.purchaseFailSound = Build.Clip("purchase fail"); s.questController = quests; });
		Transform area = (shop.shopArea = Build.Obj("Area", go.transform, 700f, 0f)).transform;
		shop.categories = Enum.GetValues(typeof(PenShop.PurchaseCategory)).Cast<PenShop.PurchaseCategory>().Skip(1).Select((k, i) =>
		{
			GameObject tab = Build.Button(go.transform, k.ToString(), shop, "SelectCategory", i * 200f, -470f);
			return tab.Add<PenShopCategory>(c => { c.myCategory = k; c.myItems = Build.Obj(k + "Items", area); c.mySelectedHighlight = Build.Obj("Highlight", tab.transform).Off(); });
		}).ToArray();
		Transform food = shop.categories[0].myItems.transform;
		shop.carnivoreFood = Products(Build.Obj("Carnivore", food), shop, 0, "FoodMeat:10 FoodSteak:25 FoodFeast:50");
		shop.herbivoreFood = Products(Build.Obj("Herbivore", food), shop, 0, "FoodGrass:10 FoodFruit:25 FoodSalad:50");
		Products(null, shop, 1, "BathSponge:10 BathSoap:25 BathSpa:50");
		Products(null, shop, 2, "Medicine:20 ShopVet:40");
		Products(null, shop, 3, "Toy:30 Camera:30 Fence:30");
		Products(null, shop, 4, "AddMate:200 AddBaby:300 BiggerPen:500 FundRelease:100");
		shop.shopArea.SetActive(false);
		return shop;
	}

	/// <summary>
	/// The products ("Name:cost") of the category, in its items or the list given; a product's grade
	/// is its place in the list. Each has its name, cost and blocker; AddBaby has its check too.
	/// </summary>
	static GameObject Products(GameObject list, PenShop shop, int category, string products)
	{
		list = list ?? shop.categories[category].myItems;
		string[] items = products.Split(' ');
		for (int i = 0; i < items.Length; i++)
		{
			string[] p = items[i].Split(':');
			GameObject go = Build.Button(list.transform, p[0], null, null, 0f, 300f - 110f * i);
			go.Add<PenShopButton>(b =>
			{
				b.penShop = shop;
				b.myCategory = shop.categories[category].myCategory;
				b.productName = p[0];
				b.productCost = float.Parse(p[1]);
				b.productGrade = i;
				b.nameLabel = Build.Label(go.transform, "Name", "", 0f, 20f);
				b.costLabel = Build.Label(go.transform, "Cost", "", 0f, -20f);
				b.myBlocker = Build.Obj("Blocker", go.transform);
				if (p[0] == "AddBaby") b.myBlockerCheck = Build.Obj("Check", go.transform).Off();
			});
		}
		return list;
	}

	/// <summary>UI/PenGUI/Regular/Stats: the Hunger, Clean and Happy bars and their stacked segments; the release blocker is the Fund Release product's.</summary>
	static void Bars(Transform regular, PenModeGUI stats, PenShop shop)
	{
		GameObject go = Build.Obj("Stats", regular, 750f, 300f);
		PenStatsBarAll bars = go.Add<PenStatsBarAll>();
		bars.hungerBar = stats.stats_Hunger = Build.Slider(go.transform, "Hunger", 0f);
		bars.cleanlinessBar = stats.stats_Clean = Build.Slider(go.transform, "Clean", 0f, null, null, 0f, -50f);
		bars.happinessBar = stats.stats_Happy = Build.Slider(go.transform, "Happy", 0f, null, null, 0f, -100f);
		Transform segments = Build.Obj("Segments", go.transform, 0f, -200f).transform;
		bars.hungerSegment = Build.Obj("Hunger", segments).Add<UISprite>();
		bars.cleanlinessSegment = Build.Obj("Clean", segments).Add<UISprite>();
		bars.happinessSegment = Build.Obj("Happy", segments).Add<UISprite>();
		bars.fundReleaseButton = shop.transform.Find("Area/UpgradeItems/FundRelease").gameObject;
		bars.fundReleaseBlocker = bars.fundReleaseButton.transform.Find("Blocker").gameObject;
	}

	/// <summary>
	/// UI/PenGUI/Caretaker (Tap opens and closes the Bubble, a tap on the Bubble closes it) with the
	/// male and female art, normal and alert art, word bubbles, exclamation mark, finger hint and an
	/// icon per CaretakerIconType; UI/PenGUI/Notification, the centre notification (a tap closes it).
	/// </summary>
	static void Caretaker(Transform gui)
	{
		GameObject go = Build.Obj("Caretaker", gui, -750f, 350f);
		PenCaretakerController c = go.Add<PenCaretakerController>(x => { x.tipTitle = "CaretakerTip"; x.tips = new[] { "Tip0", "Tip1", "Tip2" }; });
		Build.Button(go.transform, "Tap", c, "ToggleOpenClosed");
		c.maleCaretaker = Art(go.transform, "Male", "male caretaker").gameObject;
		c.femaleCaretaker = Art(go.transform, "Female", "female caretaker").gameObject;
		c.caretakerNormal = new[] { Build.Obj("Normal", go.transform) };
		c.caretakerAlert = new[] { Build.Obj("Alert", go.transform) };
		c.exclamationMark = Build.Obj("Exclamation", go.transform);
		c.tutorialFinger = Build.Obj("Finger", go.transform);
		GameObject bubble = c.descriptionBubble = Build.Button(go.transform, "Bubble", c, "TapDescription", 400f, 0f, 400, 120);
		c.descriptionLabel = new[] { Build.Label(bubble.transform, "Title", "", 0f, 30f) };
		c.descriptionActionLabel = new[] { Build.Label(bubble.transform, "Action", "", 0f, -30f) };
		c.wordBubbleNormal = Build.Obj("Normal", bubble.transform);
		c.wordBubbleAlert = Build.Obj("Alert", bubble.transform);
		Transform icons = Build.Obj("Icons", bubble.transform, -150f, 0f).transform;
		foreach (string icon in Enum.GetNames(typeof(PenCaretakerController.CaretakerIconType)))
			typeof(PenCaretakerController).GetField("icon_" + icon).SetValue(c, Build.Obj(icon, icons));
		GameObject n = c.centerNotification = Build.Button(gui, "Notification", c, "CloseCenterNotificationEarly", 0f, 450f);
		n.Add<Animation>();
		c.maleCenter = Art(n.transform, "Male", "male caretaker").gameObject;
		c.femaleCenter = Art(n.transform, "Female", "female caretaker").gameObject;
		c.centerNotificationLabel = Build.Label(n.transform, "Label");
	}

	/// <summary>UI/EggPrompt: its Screen asks (Question) before an easter egg plays: Yes, No.</summary>
	static void EggPrompt(Transform ui)
	{
		GameObject go = Build.Obj("EggPrompt", ui);
		PenEasterEggPrompt p = go.Add<PenEasterEggPrompt>();
		p.promptScreen = Screen(go, "Screen", p, "Yes", "Confirm", "No", "Cancel");
		p.promptLabel = Build.Label(p.promptScreen.transform, "Question", "", 0f, 100f);
	}

	/// <summary>
	/// UI/Fade: the Black sprite (clear, its collider off until it fades in), the Logo that fades with
	/// it (CopyAlpha), and the Message label with its clips, which in Unity drive its ColorWrapper.
	/// </summary>
	static void Fade(Transform ui)
	{
		GameObject go = Build.Obj("Fade", ui);
		FadeToBlackPanel f = go.Add<FadeToBlackPanel>();
		GameObject black = Build.Obj("Black", go.transform);
		f.backgroundSprite = black.Add<UISprite>(s => { s.width = 1920; s.height = 1080; s.color = Color.clear; });
		Build.Box(black, 1920f, 1080f).enabled = false;
		Build.Obj("Logo", go.transform).Add<UISprite>().gameObject.Add<CopyAlpha>(c => c.widget = f.backgroundSprite);
		f.displayMessageLabel = Build.Label(go.transform, "Message");
		f.displayMessageLabel.gameObject.Add<Animation>();
		f.displayMessageLabel.gameObject.Add<ColorWrapper>();
	}
}
