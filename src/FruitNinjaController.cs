/*
 * Runs the fruit-cutting minigame's screens, score and coins. The fruit spawner stays disabled
 * until StartGame slides the intro away, and it is disabled again while paused. Every 1000 points
 * sends one coin through the coin-fly effect. GameOver banks the collected coins in PenPlayerStats
 * and slides the result screen in after a delay. All screen moves share TweenTo.
 */
using UnityEngine;
using System.Collections;

public class FruitNinjaController : MonoBehaviour
{
	public GameObject fruitController;
	public Match3CoinFly coinGetter;

	public GameObject pauseScreen;
	public GameObject gameOverScreen;
	public GameObject introScreen;
	public GameObject hudObject;

	public UILabel scoreLabel;
	public UILabel coinsLabel;

	public UILabel gameOverCoinsLabel;
	public UILabel totalCoinsLabel;

	private int currentPoints;
	private int coinPoints;
	/// <summary>
	/// Counts the coins collected this round; GameOver banks it and shows it.
	/// </summary>
	private int currentCoins = 0;

	public AudioClip[] coinSounds;

	private bool gameOverStarted;

	private void Start ()
	{
		fruitController.SetActive (false);
	}

	private void StartGame ()
	{
		TweenTo (introScreen, new Vector3 (0.0f, 1000.0f, 0.0f));		
		fruitController.SetActive (true); 
	}

	private void PlayAgain ()
	{
		Application.LoadLevel ("FruitCutter");
	}

	private void BackToMenu ()
	{
		Application.LoadLevel ("MemoryDumpScenePen");
	}

	public void AddPoints (int _points)
	{
		currentPoints += _points;
		// coinPoints carries its remainder between calls: 950 plus 200 gives 1150, which awards
		// one coin and leaves 150. Exactly 1000 awards nothing, because the test is strict.
		coinPoints += _points;

		scoreLabel.text = currentPoints.ToString ();

		while (coinPoints > 1000)
		{
			coinPoints -= 1000;
			coinGetter.coinsToAdd = 1;
			coinGetter.StartCoins ();
		}
	}

	public void SpawnCoin (Vector3 _coinSpawn)
	{
		// Sets where the next coin-fly effect starts.
		coinGetter.spawnPos = _coinSpawn; 
	}

	private void AddCoin ()
	{
		currentCoins++;

		coinsLabel.text = currentCoins.ToString ();

		NGUITools.PlaySound (coinSounds [Random.Range (0, coinSounds.Length)]
		);

	}

	private void PauseGame ()
	{
		// Once the game is over, pause is ignored so it cannot cover the result screen.
		if (gameOverStarted)
		{
			return;
		}

		TweenTo (pauseScreen, Vector3.zero);

		fruitController.SetActive (false);
	}

	private void UnPauseGame ()
	{
		TweenTo (pauseScreen, new Vector3 (0.0f, 1000.0f, 0.0f));

		fruitController.SetActive (true);
	}

	public void GameOver ()
	{
		gameOverStarted = true;

		gameOverCoinsLabel.text = currentCoins.ToString (); 
		PenPlayerStats.AddCoins (currentCoins);
		// The "##" in the localized text is replaced with the player's total after AddCoins, so
		// the total includes this round.
		totalCoinsLabel.text = LanguageDictionary.GetText ("CoinsGained").Replace ("##", PenPlayerStats.playerCoins.ToString ());

		// Started by name, so it can also be stopped by name.
		StartCoroutine ("WaitAndTweenGameOver");

		if (currentCoins > 0)
		{
			PenGameSelectionScreen.achievementEarned = true; 
		}
	}

	private IEnumerator WaitAndTweenGameOver ()
	{
		yield return new WaitForSeconds (1.5f);
		TweenTo (gameOverScreen, Vector3.zero);
		TweenTo (pauseScreen, new Vector3 (0.0f, 1000.0f, 0.0f));
	}

	private void TweenTo (GameObject _go, Vector3 _moveTo)
	{
		// Moves in local space over 0.25 seconds; y = 1000 is the off-screen spot used for hiding.
		iTween.MoveTo (_go, iTween.Hash ("position", _moveTo, "time", 0.25f, "isLocal", true));
	}

}
