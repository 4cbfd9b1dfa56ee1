/*
 * Spawns coinsToAdd coins at this object's position and rotation and counts the field down to
 * zero. The integer Random.Range excludes its max, so each coin's impulse has x from -3 to 2 and y
 * from 1 to 9.
 */
using UnityEngine;

public class CoinExplosionAddition : MonoBehaviour 
{
	
	public int coinsToAdd;
	public GameObject coinPrefab;
	
	public void StartCoins()
	{
		while (coinsToAdd > 0)
		{
			GameObject newCoin = Instantiate(coinPrefab, transform.position, transform.rotation) as GameObject;
			newCoin.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-3, 3), Random.Range(1, 10), 0), ForceMode.Impulse);
			coinsToAdd --;
		}
	}
}
