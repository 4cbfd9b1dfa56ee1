// Stand-in for the coin pusher kit's coin manager (the object `_CoinManager`): it starts the machine
// from the player's saved coins and counts each coin that comes back, reporting to the game's
// controller. The machine's physics is not rebuilt; the host sends what it would report.
using UnityEngine;

public class CoinManager : MonoBehaviour
{
	public GameObject controller;
	int coins;

	void Start()
	{
		coins = (int)PlayerPrefs.GetFloat("PenPlayerCoins");
		controller.SendMessage("SetStartingCoins", coins);
		controller.SendMessage("ChangeCoinLabel", coins);
	}

	void AddCoin()
	{
		coins++;
		controller.SendMessage("ChangeCoinLabel", coins);
	}
}
