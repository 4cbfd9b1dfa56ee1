// Stand-in for the coin pusher kit's coin manager (the object `_CoinManager`): it starts the machine
// from the player's saved coins and counts each coin that comes back, reporting to the game's
// controller. The machine's physics is not rebuilt; the host sends what it would report (a played
// coin as the controller's ChangeCoinLabel, which saves the count this manager goes on from).
using UnityEngine;

public class CoinManager : MonoBehaviour
{
	public GameObject controller;

	void Start()
	{
		controller.SendMessage("SetStartingCoins", Coins());
		controller.SendMessage("ChangeCoinLabel", Coins());
	}

	void AddCoin()
	{
		controller.SendMessage("ChangeCoinLabel", Coins() + 1);
	}

	static int Coins() { return (int)PlayerPrefs.GetFloat("PenPlayerCoins"); }
}
