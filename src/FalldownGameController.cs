/*
 * Handles the falldown game's screens and labels in response to messages. It slides the intro and
 * game-over screens with iTween and pauses by setting timeScale to zero. At game over it adds the
 * earned coins to PenPlayerStats, and it reloads scenes to restart or quit.
 */
using UnityEngine;

public class FalldownGameController : MonoBehaviour 
{
	public UILabel gameOverCoinLabel;
	public UILabel coinsEarnedLabel;
	public UILabel totalCoinsLabel;
	public UILabel scoreLabel;
	public Transform coinBurstPosition;
	public GameObject coinBurst;
	public GameObject pauseScreen;
	public GameObject introScreen;
	public GameObject gameOverScreen;
	public GameObject gameController;

	
	void GameOver(int _coinsEarned)
	{
		iTween.MoveTo(gameOverScreen, iTween.Hash( "position", Vector3.zero, "time", .25f, "isLocal", true));
		gameOverCoinLabel.text = _coinsEarned.ToString();
		PenPlayerStats.AddCoins(_coinsEarned);
		// The ## in the CoinsGained text is replaced by the total read after AddCoins, so the
		// total includes this round.
		totalCoinsLabel.text = LanguageDictionary.GetText("CoinsGained").Replace("##", 
			PenPlayerStats.playerCoins.ToString());

		if (_coinsEarned > 0)
		{
			PenGameSelectionScreen.achievementEarned = true;
		}
	}
	
	void Pause()
	{
		Time.timeScale = 0f;
		pauseScreen.SetActive(true);
	}
	
	void UnPause()
	{
		Time.timeScale = 1f;
		pauseScreen.SetActive(false);
	}
	
	void DismissIntro()
	{
		// The intro slides 1000 units up, out of view, and then the game controller is told to
		// start.
		iTween.MoveTo(introScreen, iTween.Hash("position", new Vector3(0,1000,0), "time", .25f, "isLocal", true));
		gameController.SendMessage("StartGame");
	}

	/// <summary>
	/// timeScale persists across scene loads, so it is reset before leaving a paused game (here and
	/// in Restart).
	/// </summary>
	void BackToMenu()
	{	
		Time.timeScale = 1f;
		Application.LoadLevel("MemoryDumpScenePen");
	}

	void Restart()
	{
		Time.timeScale = 1f;
		Application.LoadLevel("FalldownGame");
	}
	
	void SetScore(int _score)
	{
		scoreLabel.text = _score.ToString();
	}
	
	void SetCoins(int _coin)
	{
		// Each coin update spawns a burst at coinBurstPosition, and the burst is destroyed after
		// two seconds.
		Destroy(Instantiate(coinBurst, coinBurstPosition.position, Quaternion.identity) as GameObject, 2f);
		coinsEarnedLabel.text = _coin.ToString();
	}
}
