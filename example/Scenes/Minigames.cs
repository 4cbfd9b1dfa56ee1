// The pen's four minigames: the coin pusher, the fruit cutter, golf and falldown. Each controller
// sits on a root object named after its game, and its screens' buttons send it the messages they are
// named after (UI/<Screen>/<Message>). The kits' physics is the host's to send: the pusher's coins and
// prizes, golf's holes, falldown's score, coins and game over.
using StandIn;
using UnityEngine;

public static class Minigames
{
	/// <summary>The machine (its coin manager `_CoinManager`), the coin labels, three prizes that pay out coins, and the game-over screen.</summary>
	public static void CoinPusher()
	{
		StartScenes.Persistent();
		GameObject ui = Build.UI();
		GameObject go = Build.Obj("CoinPusher");
		CoinPusherController c = go.Add<CoinPusherController>(x => x.coinSounds = CoinSounds());
		Build.Obj("_CoinManager").Add<CoinManager>(m => m.controller = go);
		GameObject hud = Panel(ui.transform, "HUD", 0f, go, "QuitNoMenu");
		c.coinLabel = Build.Label(hud.transform, "Coins", "", -800f, 450f);
		c.coinChangeLabel = Build.Label(hud.transform, "Change", "", -800f, 380f);
		c.prizeLabel = Build.Label(hud.transform, "Prize", "", 800f, 450f);
		c.gameOverScreen = Panel(ui.transform, "GameOver", 0f, go, "PlayAgain", "QuitNoMenu").Off();
		c.gameOverCoinsDropped = Build.Label(c.gameOverScreen.transform, "CoinsDropped", "", 0f, 200f);
		c.gameOverPrizesDropped = Build.Label(c.gameOverScreen.transform, "PrizesDropped", "", 0f, 100f);
		c.gameOverBonusCoins = Build.Label(c.gameOverScreen.transform, "Bonus", "", 0f, 0f);
		c.prizeAnimationArray = new GameObject[3];
		for (int i = 0; i < 3; i++) c.prizeAnimationArray[i] = Build.Obj("Prize" + i, null, 2f * i - 2f, 2f).Off();
		c.coinGetter = Build.Obj("PrizeCoins", null, 0f, 2f).Add<CoinExplosionAddition>(a => a.coinPrefab = Coin("_CoinManager", -5f, 8f));
	}

	/// <summary>
	/// The game camera, the spawner (off until Start Game) with the cutter and its items held where a
	/// drag finds them, the coin burst, and the intro, HUD, pause and game-over screens.
	/// </summary>
	public static void FruitCutter()
	{
		StartScenes.Persistent();
		Camera cam = Build.WorldCamera("GameCamera", new Vector3(0f, 0f, -100f));
		GameObject ui = Build.UI();
		GameObject go = Build.Obj("FruitCutter");
		FruitNinjaController n = go.Add<FruitNinjaController>(x => x.coinSounds = CoinSounds());
		// Off at first, so the cutter saves gravity in Start before its OnDestroy puts it back.
		n.fruitController = Build.Obj("Spawner").Off();
		n.fruitController.Add<FruitCutterGameController>(f =>
		{
			f.gameCamera = cam;
			f.dragTrail = Build.Obj("Trail").Add<TrailRenderer>();
			f.splashPointsPrefab = Player.BuildAsset(() => Build.Obj("Points").Add<TextMesh>().gameObject);
			f.explosionPrefab = Player.BuildAsset(() => Build.Obj("Explosion"));
			f.sceneController = n;
		});
		// The items that the spawner would throw, held still (kinematic) where a drag finds them; they
		// score ten times their rounded height: 400, 350 and 300. The bomb ends the game.
		string[] items = { "Steak", "Roast", "Chicken", "Bomb" };
		float[] heights = { 40f, -35f, 30f, 0f };
		for (int i = 0; i < items.Length; i++)
		{
			GameObject item = Build.Obj(items[i], n.fruitController.transform, 30f * i - 45f, heights[i]);
			item.Add<Rigidbody>(r => r.isKinematic = true);
			Build.Box(item, 8f, 8f, 8f);
			item.Add<FruitItem>();
		}
		n.coinGetter = Build.Obj("CoinBurst").Add<Match3CoinFly>(m => m.coinPrefab = Coin("FruitCutter", 90f, 50f));

		GameObject hud = Panel(ui.transform, "HUD", 0f, go, "PauseGame");
		n.scoreLabel = Build.Label(hud.transform, "Score", "0", -800f, 450f);
		n.coinsLabel = Build.Label(hud.transform, "Coins", "0", 800f, 450f);
		n.introScreen = Panel(ui.transform, "Intro", 0f, go, "StartGame");
		n.pauseScreen = Panel(ui.transform, "Pause", 1000f, go, "UnPauseGame", "BackToMenu");
		n.gameOverScreen = Panel(ui.transform, "GameOver", 1000f, go, "PlayAgain", "BackToMenu");
		n.gameOverCoinsLabel = Build.Label(n.gameOverScreen.transform, "Coins", "", 0f, 100f);
		n.totalCoinsLabel = Build.Label(n.gameOverScreen.transform, "CoinsGained", "", 0f, 0f);
	}

	/// <summary>The golf kit's GameScript, the courses that Start picks from, and the intro, HUD, pause and game-over screens.</summary>
	public static void GolfGame()
	{
		StartScenes.Persistent();
		GameObject ui = Build.UI();
		GameObject go = Build.Obj("Golf");
		GolfGameController g = go.Add<GolfGameController>(x =>
		{
			x.gameScript = Build.Obj("GameScript").Add<GameScript>();
			x.levelPrefabs = new GameObject[3];
			for (int i = 0; i < 3; i++) x.levelPrefabs[i] = Player.BuildAsset(() => Build.Obj("Course" + i));
		});
		g.introScreen = Panel(ui.transform, "Intro", 0f, go, "DismissIntro");
		g.hudScreen = Panel(ui.transform, "HUD", 0f, go, "Pause");
		g.pauseScreen = Panel(ui.transform, "Pause", 0f, go, "UnPause", "BackToMenu").Off();
		g.gameOverScreen = Panel(ui.transform, "GameOver", 1000f, go, "NewLevel", "BackToMenu");
		g.gameOverCoinsEarned = Build.Label(g.gameOverScreen.transform, "Coins", "", 0f, 100f);
		g.totalCoinsLabel = Build.Label(g.gameOverScreen.transform, "CoinsGained", "", 0f, 0f);
	}

	/// <summary>The falldown kit, the score and coin labels with the coin burst, and the intro, pause and game-over screens.</summary>
	public static void FalldownGame()
	{
		StartScenes.Persistent();
		GameObject ui = Build.UI();
		GameObject go = Build.Obj("Falldown");
		FalldownGameController f = go.Add<FalldownGameController>(x => x.gameController = Build.Obj("FalldownKit").Add<FalldownGame>().gameObject);
		GameObject hud = Panel(ui.transform, "HUD", 0f, go, "Pause");
		f.scoreLabel = Build.Label(hud.transform, "Score", "0", -800f, 450f);
		f.coinsEarnedLabel = Build.Label(hud.transform, "Coins", "0", 800f, 450f);
		f.coinBurstPosition = Build.Obj("CoinBurstPoint", hud.transform, 800f, 400f).transform;
		f.coinBurst = Player.BuildAsset(() => Build.Obj("CoinBurst"));
		f.introScreen = Panel(ui.transform, "Intro", 0f, go, "DismissIntro");
		f.pauseScreen = Panel(ui.transform, "Pause", 0f, go, "UnPause", "Restart", "BackToMenu").Off();
		f.gameOverScreen = Panel(ui.transform, "GameOver", 1000f, go, "Restart", "BackToMenu");
		f.gameOverCoinLabel = Build.Label(f.gameOverScreen.transform, "Coins", "", 0f, 100f);
		f.totalCoinsLabel = Build.Label(f.gameOverScreen.transform, "CoinsGained", "", 0f, 0f);
	}

	public static void RegisterAssets() { }

	/// <summary>A screen at height y whose buttons, in a row, send the target the messages they are named after.</summary>
	static GameObject Panel(Transform ui, string name, float y, GameObject target, params string[] messages)
	{
		GameObject screen = Build.Obj(name, ui, 0f, y);
		for (int i = 0; i < messages.Length; i++)
			Build.MessageButton(screen.transform, messages[i], target, messages[i], 300f * i - 150f * (messages.Length - 1), -300f);
		return screen;
	}

	static AudioClip[] CoinSounds() { return new[] { Build.Clip("coin"), Build.Clip("coin 2") }; }

	/// <summary>The coin that a burst throws (it reports AddCoin to the named controller) and the coinFlyToPoint (x, y) that counts it back.</summary>
	static GameObject Coin(string controller, float x, float y)
	{
		Build.Box(Build.Obj("coinFlyToPoint", null, x, y), 2f, 2f, 2f).isTrigger = true;
		return Player.BuildAsset(() =>
		{
			GameObject coin = Build.Obj("Coin");
			coin.Add<Rigidbody>();
			coin.Add<CoinExplosionCoin>(c => c.controllerName = controller);
			return coin;
		});
	}
}
