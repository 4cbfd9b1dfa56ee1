/*
 * Loads each pen minigame scene on its own and plays it with clicks, drags, waits and sent
 * reports. Each test then reads coins, HUD texts and the Time and Physics globals back. Coins
 * reads PenPlayerStats.playerCoins as a float. Count counts the whole lines of the list output
 * that equal a name, so it counts clones by exact name. The first test carries one session through
 * all four games by Restart, so its expected coins are running totals.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The pen's minigames, each loaded directly as the pen's game screen loads it; the kits' reports come from `send`.</summary>
public class MinigameTests
{
	static float Coins(Session s) { return (float)s.Get("PenPlayerStats", "playerCoins"); }

	static int Count(Session s, string name) { return Regex.Matches(s.Run("list"), "^" + Regex.Escape(name) + "$", RegexOptions.Multiline).Count; }

	[Fact]
	public void EachGameGoesBackThroughTheMemoryDumpToThePenWithTheCoinsEarned()
	{
		// Expected coins: a hole in one pays 50. Falldown's game over with 7 makes 57. Leaving
		// FruitCutter from pause adds nothing and keeps 57. CoinPusher's label of 60 sets the
		// total to 60 rather than adding to it.
		var games = new[]
		{
			("GolfGame", "click UI/Intro/DismissIntro|send Golf HoleInOne|click UI/GameOver/BackToMenu", 50f),
			("FalldownGame", "click UI/Intro/DismissIntro|click UI/HUD/Pause|send Falldown GameOver 7|click UI/Pause/BackToMenu", 57f),
			("FruitCutter", "click UI/Intro/StartGame|click UI/HUD/PauseGame|click UI/Pause/BackToMenu", 57f),
			("CoinPusher", "send CoinPusher ChangeCoinLabel 60|click UI/HUD/QuitNoMenu", 60f),
		};
		Session s = null;
		foreach (var (scene, play, coins) in games)
		{
			s = s == null ? new Session(scene) : s.Restart(scene);
			s.Run("wait 3");
			// Every exit must pass through the memory dump scene before the pen scene appears in
			// the output, and the extra wait of one second gives the second load time to print.
			Session.Matches(@"\[scene\] MemoryDumpScenePen\n(.*\n)*\[scene\] PenMode\n", s.Run(play.Split('|')) + s.Run("wait 1"));
			Assert.Equal(coins, Coins(s));
			// Time.timeScale must be back at 1 after every game.
			Assert.Equal(1f, s.Get("UnityEngine.Time", "timeScale"));
		}
		s.Dispose();
	}

	[Fact]
	public void CoinPusherFollowsTheMachinesCoinsPaysPrizesAndEndsAtZero()
	{
		using (Session s = new Session("CoinPusher"))
		{
			// With no coins the game opens on its game-over panel, so coins are added before
			// PlayAgain.
			Assert.True(s.IsActive("UI/GameOver"));
			s.Call("PenPlayerStats", "AddCoins", 30f);
			Assert.Contains("[scene] CoinPusher", s.Run("click UI/GameOver/PlayAgain", "wait 0.1"));
			Assert.False(s.IsActive("UI/GameOver"));
			Assert.Contains("text=\"30\"", s.Show("UI/HUD/Coins"));
			// The change label compares the current coins with the 30 held at the start: 25 shows
			// -5 in red, and 45 later shows +15 in green.
			Assert.Contains("text=\"+0\" color=RGBA(0.000, 1.000", s.Show("UI/HUD/Change"));

			Assert.Contains("[sound] coin", s.Run("send CoinPusher ChangeCoinLabel 25"));
			Assert.Contains("text=\"-5\" color=RGBA(1.000, 0.000", s.Show("UI/HUD/Change"));
			Assert.Equal(25f, Coins(s));

			// Prize 1 grows into view, and within about half a second it has released 20 coins.
			// Once they are collected after the next waits, the total is 25 + 20 = 45.
			s.Run("send CoinPusher EarnedPrize 1", "wait 0.25");
			Session.Matches(@"Prize1: active .* scale=\(0\.[1-9]", s.Show("Prize1"));
			s.Run("wait 0.3");
			Assert.Equal(20, Count(s, "Coin(Clone)"));
			s.Run("wait 1");
			Assert.False(s.IsActive("Prize1"));
			s.Run("wait 4");
			Assert.Equal(0, Count(s, "Coin(Clone)"));
			Assert.Contains("text=\"45\"", s.Show("UI/HUD/Coins"));
			Assert.Contains("text=\"+15\" color=RGBA(0.000, 1.000", s.Show("UI/HUD/Change"));
			Assert.Equal(45f, Coins(s));

			// A label of 0 ends the game. The summary shows one coin and one prize dropped, no
			// bonus, and the player at 0 coins.
			s.Run("send CoinPusher EarnedCoin", "send CoinPusher ChangeCoinLabel 1", "send CoinPusher ChangeCoinLabel 0");
			Assert.True(s.IsActive("UI/GameOver"));
			Assert.Contains("text=\"1\"", s.Show("UI/GameOver/CoinsDropped"));
			Assert.Contains("text=\"1\"", s.Show("UI/GameOver/PrizesDropped"));
			Assert.Contains("text=\"0\"", s.Show("UI/GameOver/Bonus"));
			Assert.Equal(0f, Coins(s));
		}
	}

	[Fact]
	public void PrizesPayTenTwentyOrFiftyCoinsAndACoinThatReachesThePointCountsOnce()
	{
		using (Session s = new Session("CoinPusher"))
		{
			s.Call("PenPlayerStats", "AddCoins", 5f);
			s.Run("click UI/GameOver/PlayAgain");
			// Prizes 0, 1 and 2 release 10, 20 and 50 coins, so starting from 5 the total reaches
			// 5 + 80 = 85.
			int[] pays = { 10, 20, 50 };
			for (int i = 0; i < 3; i++)
			{
				s.Run("send CoinPusher EarnedPrize " + i, "wait 0.6");
				Assert.Equal(pays[i], Count(s, "Coin(Clone)"));
				s.Run("wait 5");
			}
			Assert.Equal(85f, Coins(s));

			// Triggering one coin's flight point adds it at once, giving 86. After the wait the
			// total is 95, which is 85 + 10, so that coin counts only once.
			s.Run("send CoinPusher EarnedPrize 0", "wait 0.6", "trigger Coin(Clone) coinFlyToPoint");
			Assert.Equal(86f, Coins(s));
			s.Run("wait 5");
			Assert.Equal(95f, Coins(s));
		}
	}

	[Fact]
	public void FruitCutterScoresSlicesPaysACoinPerThousandAndEndsOnABomb()
	{
		using (Session s = new Session("FruitCutter"))
		{
			s.Run("wait 3", "click UI/Intro/StartGame", "wait 0.5");
			Assert.Contains("pos=(0.0, 1000.0", s.Show("UI/Intro"));
			// Play runs with Time.timeScale at 1.5.
			Assert.Equal(1.5f, s.Get("UnityEngine.Time", "timeScale"));

			// The steak scores 400. Roast and chicken together bring the score to 1050, and
			// crossing 1000 releases the one coin that is collected during the wait.
			Assert.Contains("Steak sliced", s.Run("drag Spawner/Steak 0 -50"));
			Assert.Contains("text=\"+400\"", s.Show("Points(Clone)"));
			Assert.Contains("text=\"400\"", s.Show("UI/HUD/Score"));
			s.Run("drag Spawner/Roast 0 50", "drag Spawner/Chicken 0 50");
			Assert.Contains("text=\"1050\"", s.Show("UI/HUD/Score"));
			Assert.Equal(1, Count(s, "Coin(Clone)"));
			Assert.Contains("[sound] coin", s.Run("wait 5"));
			Assert.Contains("text=\"1\"", s.Show("UI/HUD/Coins"));

			// Pausing slides the pause panel in and deactivates the spawner, and unpausing brings
			// the bomb back.
			s.Run("click UI/HUD/PauseGame", "wait 0.5");
			Assert.Contains("pos=(0.0, 0.0", s.Show("UI/Pause"));
			Assert.False(s.IsActive("Spawner"));
			s.Run("click UI/Pause/UnPauseGame", "wait 0.5");
			Assert.True(s.IsActive("Spawner/Bomb"));

			// The bomb spawns one explosion and puts a shake on the camera. After two seconds the
			// shake has been removed, the camera rests at z -100, and game over shows the one coin
			// and the achievement.
			s.Run("drag Spawner/Bomb 0 50");
			Assert.Equal(1, Count(s, "Explosion(Clone)"));
			Assert.NotNull(s.Component("GameCamera", "NinjaShakeObject"));
			s.Run("wait 2");
			Assert.Null(s.Component("GameCamera", "NinjaShakeObject"));
			Assert.Contains("pos=(0.0, 0.0, -100.0)", s.Show("GameCamera"));
			Assert.Contains("pos=(0.0, 0.0", s.Show("UI/GameOver"));
			Assert.Contains("text=\"1\"", s.Show("UI/GameOver/Coins"));
			Assert.Contains("text=\"You now have 1 coins!\"", s.Show("UI/GameOver/CoinsGained"));
			Assert.Equal(1f, Coins(s));
			Assert.Equal(true, s.Get("PenGameSelectionScreen", "achievementEarned"));

			// After PlayAgain, timeScale is back at 1 and gravity is -9.81.
			Assert.Contains("[scene] FruitCutter", s.Run("click UI/GameOver/PlayAgain"));
			Assert.Equal(1f, s.Get("UnityEngine.Time", "timeScale"));
			Assert.Equal(-9.81f, ((dynamic)s.Get("UnityEngine.Physics", "gravity")).y);
		}
	}

	[Fact]
	public void AnItemIsSlicedOnceAndNothingIsSlicedOrPausedAfterTheBomb()
	{
		using (Session s = new Session("FruitCutter"))
		{
			s.Run("wait 3", "click UI/Intro/StartGame", "wait 0.5", "drag Spawner/Steak 0 -50");
			// A second drag over the same steak scores nothing, and only one points popup exists.
			Assert.DoesNotContain("sliced", s.Run("drag Spawner/Steak 0 -50"));
			Assert.Equal(1, Count(s, "Points(Clone)"));
			// After the bomb, slicing is ignored and pause keeps its panel off screen at y 1000.
			// At 400 points no coin and no achievement are given.
			s.Run("drag Spawner/Bomb 0 50");
			Assert.DoesNotContain("sliced", s.Run("drag Spawner/Roast 0 50"));
			Assert.Contains("text=\"400\"", s.Show("UI/HUD/Score"));
			s.Run("click UI/HUD/PauseGame", "wait 2");
			Assert.Contains("pos=(0.0, 1000.0", s.Show("UI/Pause"));
			Assert.Equal(false, s.Get("PenGameSelectionScreen", "achievementEarned"));
			Assert.Equal(0f, Coins(s));
		}
	}

	[Fact]
	public void GolfPlacesACoursePaysFiftyForAHoleInOneAndFiveOtherwise()
	{
		using (Session s = new Session("GolfGame"))
		{
			// Loading the scene places one numbered course clone.
			Session.Matches(@"(?m)^Course\d\(Clone\)$", s.Run("wait 3", "list"));
			Assert.Contains("Golf: PLAY", s.Run("click UI/Intro/DismissIntro", "wait 0.5"));
			Assert.Contains("pos=(0.0, 1000.0", s.Show("UI/Intro"));
			s.Run("click UI/HUD/Pause");
			Assert.True(s.IsActive("UI/Pause"));
			s.Run("click UI/Pause/UnPause");
			Assert.False(s.IsActive("UI/Pause"));

			// A hole in one hides the HUD and shows a 50 coin game over.
			s.Run("send Golf HoleInOne", "wait 0.5");
			Assert.False(s.IsActive("UI/HUD"));
			Assert.Contains("pos=(0.0, 0.0", s.Show("UI/GameOver"));
			Assert.Contains("text=\"50\"", s.Show("UI/GameOver/Coins"));
			Assert.Contains("text=\"You now have 50 coins!\"", s.Show("UI/GameOver/CoinsGained"));

			// NewLevel reloads the scene, so Golf: PLAY appears once for the one dismissal. A miss
			// pays 5, making 55 in all.
			string again = s.Run("click UI/GameOver/NewLevel", "wait 1", "click UI/Intro/DismissIntro", "send Golf NotHoleInOne");
			Assert.Single(Regex.Matches(again, "Golf: PLAY"));
			Assert.Contains("[scene] GolfGame", again);
			Assert.Contains("text=\"5\"", s.Show("UI/GameOver/Coins"));
			Assert.Equal(55f, Coins(s));

			s.Run("click UI/GameOver/NewLevel", "wait 1", "click UI/Intro/DismissIntro", "click UI/HUD/Pause", "click UI/Pause/BackToMenu", "wait 1");
			// Leaving to the menu leaves gravity at -9.81.
			Assert.Equal(-9.81f, ((dynamic)s.Get("UnityEngine.Physics", "gravity")).y);
		}
	}

	[Fact]
	public void FalldownShowsScoreAndCoinsPausesTimeAndAddsTheCoinsAtGameOver()
	{
		using (Session s = new Session("FalldownGame"))
		{
			Assert.Contains("Falldown: started", s.Run("wait 3", "click UI/Intro/DismissIntro", "wait 0.5"));
			Assert.Contains("pos=(0.0, 1000.0", s.Show("UI/Intro"));
			// The score and coin reports update the HUD, and the coin report leaves one coin
			// burst.
			s.Run("send Falldown SetScore 120", "send Falldown SetCoins 3");
			Assert.Contains("text=\"120\"", s.Show("UI/HUD/Score"));
			Assert.Contains("text=\"3\"", s.Show("UI/HUD/Coins"));
			Assert.Equal(1, Count(s, "CoinBurst(Clone)"));

			// Pause sets timeScale to 0, so the burst survives three seconds and goes only after
			// unpausing.
			s.Run("click UI/HUD/Pause", "wait 3");
			Assert.Equal(0f, s.Get("UnityEngine.Time", "timeScale"));
			Assert.Equal(1, Count(s, "CoinBurst(Clone)"));
			s.Run("click UI/Pause/UnPause", "wait 2");
			Assert.False(s.IsActive("UI/Pause"));
			Assert.Equal(0, Count(s, "CoinBurst(Clone)"));

			// A game over with 3 coins adds them, earns the achievement, and Restart reloads the
			// scene.
			s.Run("send Falldown GameOver 3", "wait 0.5");
			Assert.Contains("pos=(0.0, 0.0", s.Show("UI/GameOver"));
			Assert.Contains("text=\"3\"", s.Show("UI/GameOver/Coins"));
			Assert.Contains("text=\"You now have 3 coins!\"", s.Show("UI/GameOver/CoinsGained"));
			Assert.Equal(true, s.Get("PenGameSelectionScreen", "achievementEarned"));
			Assert.Contains("[scene] FalldownGame", s.Run("click UI/GameOver/Restart"));

			// Restarting from the pause menu reloads too, and the new intro still dismisses.
			s.Run("wait 1", "click UI/HUD/Pause", "click UI/Pause/Restart", "wait 1", "click UI/Intro/DismissIntro", "wait 0.5");
			Assert.Contains("pos=(0.0, 1000.0", s.Show("UI/Intro"));
		}
	}

	[Fact]
	public void AFalldownGameOverWithNoCoinsAddsNothingAndEarnsNoAchievement()
	{
		using (Session s = new Session("FalldownGame"))
		{
			// Starting from 20 coins, a game over with 0 coins still reports 20, adds nothing and
			// earns no achievement.
			s.Call("PenPlayerStats", "AddCoins", 20f);
			s.Run("wait 3", "click UI/Intro/DismissIntro", "send Falldown GameOver 0", "wait 0.5");
			Assert.Contains("text=\"You now have 20 coins!\"", s.Show("UI/GameOver/CoinsGained"));
			Assert.Equal(20f, Coins(s));
			Assert.Equal(false, s.Get("PenGameSelectionScreen", "achievementEarned"));
		}
	}
}
