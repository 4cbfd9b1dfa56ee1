/*
 * Keeps the coin pusher's HUD and end-of-game summary up to date. Its handlers set the coin count
 * and its net change from the starting count, save the count to PlayerPrefs, and update the prize
 * label. A prize sequence shows one prize animation and then has the CoinExplosionAddition spawn
 * bonus coins. Counts of earned coins and prizes feed the game-over screen, which opens when the
 * coin count reaches zero.
 */
using UnityEngine;
using System.Collections;

public class CoinPusherController : MonoBehaviour 
{
	public UILabel coinLabel;
	public UILabel coinChangeLabel;
	public UILabel prizeLabel;

	public string[] gameOverMessages;

	public GameObject gameOverScreen;
	public UILabel gameOverMessage;
	public UILabel gameOverCoinsDropped;
	public UILabel gameOverPrizesDropped;
	public UILabel gameOverBonusCoins;

	public CoinExplosionAddition coinGetter;

	public GameObject[] prizeAnimationArray;

	public AudioClip[] coinSounds;

	private int coinsEarned = 0;
	private int startingCoins = 0;
	private int prizesEarned = 0;

	private float netChange = 0f;
	private int currentCoins = 0;

	void SetStartingCoins(int _coins)
	{
		startingCoins = _coins;
	}

	void QuitNoMenu()
	{
		Application.LoadLevel("MemoryDumpScenePen");
	}

	void GameOver()
	{
		gameOverScreen.SetActive(true);
		gameOverCoinsDropped.text = coinsEarned.ToString();
		gameOverPrizesDropped.text = prizesEarned.ToString();
		gameOverBonusCoins.text = currentCoins.ToString();
	}
	

	void PlayAgain()
	{
		Application.LoadLevel("CoinPusher");	
	}

	void ChangeCoinLabel(int _newValue)
	{
		currentCoins = _newValue;

		// Zero coins opens the game-over screen, with the new count, before the labels below are
		// updated.
		if (_newValue == 0)
		{
			GameOver();
		}

		coinLabel.text = currentCoins.ToString();

		// Net change is measured from the starting count. Starting at 100, a count of 95 shows -5
		// in red and a count of 110 shows +10 in green; no change counts as a gain and shows +0.
		netChange = currentCoins - startingCoins;
		coinChangeLabel.text = netChange.ToString();

		if (netChange < 0)
		{
			coinChangeLabel.color = Color.red;
		}
		else
		{
			coinChangeLabel.color = Color.green;
			coinChangeLabel.text = "+" + netChange;
		}

		NGUITools.PlaySound(coinSounds[Random.Range(0, coinSounds.Length)]);

		PlayerPrefs.SetFloat("PenPlayerCoins", currentCoins);
		PlayerPrefs.Save();
	}

	void ChangePrizeLabel(float _newValue)
	{
		prizeLabel.text = _newValue.ToString();
	}

	void EarnedCoin()
	{
		coinsEarned ++;
	}

	void EarnedPrize(int _index)
	{
		StartCoroutine(PrizeTime(_index));
	}

	IEnumerator PrizeTime(int _index)
	{
		// Every prize animation is hidden first, so only the chosen one shows.
		for (int i = 0; i < prizeAnimationArray.Length; i ++)
		{
			prizeAnimationArray[i].SetActive(false);
		}

		prizeAnimationArray[_index].SetActive(true);
		prizeAnimationArray[_index].transform.localScale = Vector3.one * .001f;
		iTween.ScaleTo(prizeAnimationArray[_index], iTween.Hash("scale", Vector3.one, "time", .5f, "isLocal", true));

		yield return new WaitForSeconds(.5f);

		// Indexes 0, 1 and 2 give 10, 20 and 50 coins. Any other index leaves coinsToAdd at its
		// current value, which is zero after any earlier StartCoins run.
		if (_index == 0)
		{
			coinGetter.coinsToAdd = 10;
		}
		if (_index == 1)
		{
			coinGetter.coinsToAdd = 20;
		}
		if (_index == 2)
		{
			coinGetter.coinsToAdd = 50;
		}

		coinGetter.StartCoins();

		prizesEarned ++;

		yield return new WaitForSeconds(.5f);
		iTween.ScaleTo(prizeAnimationArray[_index], iTween.Hash("scale", Vector3.one * .001f, "time", .5f, "isLocal", true));

		// Deactivated once the shrink has run.
		yield return new WaitForSeconds(.5f);
		prizeAnimationArray[_index].SetActive(false);
	}

	void CoinDropped()
	{
		PenGameSelectionScreen.achievementEarned = true;
	}
}
