using UnityEngine;

/// <summary>
/// Coin burst that starts wherever the game last put spawnPos.
/// </summary>
public class Match3CoinFly : CoinExplosionAddition
{
	//----------------------------------------------------------------------------------------------
	public Vector3 spawnPos;

	//----------------------------------------------------------------------------------------------
	public new void StartCoins()
	{
		transform.position = spawnPos;
		base.StartCoins();
	}
}
