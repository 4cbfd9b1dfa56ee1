using UnityEngine;

/// <summary>
/// The player's coins and the count of animals released per creature, kept in PlayerPrefs and
/// saved on every change. Coins are a float under the key the coin pusher writes too.
/// </summary>
public static class PenPlayerStats
{
	const string Stats_PlayerPrefsName_Coins = "PenPlayerCoins";
	const string Stats_PlayerPrefsName_Released = "_Released";

	//----------------------------------------------------------------------------------------------
	public static float playerCoins
	{
		get
		{
			return PlayerPrefs.GetFloat(Stats_PlayerPrefsName_Coins, 0f);
		}
	}

	//----------------------------------------------------------------------------------------------
	public static void AddCoins(float _amount)
	{
		PlayerPrefs.SetFloat(Stats_PlayerPrefsName_Coins, playerCoins + _amount);
		PlayerPrefs.Save();
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Takes nothing and returns false when the coins don't cover the amount.
	/// </summary>
	public static bool RemoveCoins(float _amount)
	{
		if (playerCoins < _amount) return false;

		PlayerPrefs.SetFloat(Stats_PlayerPrefsName_Coins, playerCoins - _amount);
		PlayerPrefs.Save();
		return true;
	}

	//----------------------------------------------------------------------------------------------
	public static int AnimalsReleased(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_Released, 0);
	}

	//----------------------------------------------------------------------------------------------
	public static void ReleaseAnimal(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_Released, AnimalsReleased(_penAnimal) + 1);
		PlayerPrefs.Save();
	}
}
