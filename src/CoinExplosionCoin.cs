/*
 * Drives one spawned coin. It falls freely for a random time, then stops its physics and glides to
 * the object named coinFlyToPoint. It sends AddCoin to the controller object and destroys itself
 * when it touches that point's trigger or three seconds after the glide starts, whichever comes
 * first.
 */
using UnityEngine;
using System.Collections;

public class CoinExplosionCoin : MonoBehaviour 
{
	public float minTimeToFlyFor = .5f;
	public float maxTimeToFlyFor = 1.5f;
	public string controllerName = "_CoinManager";

	private Transform coinFlyToPoint;
	
	private float timeToFlyFor = 1f;
	
	// Use this for initialization
	void Start () 
	{
		coinFlyToPoint = GameObject.Find("coinFlyToPoint").transform;
		timeToFlyFor = Random.Range(minTimeToFlyFor, maxTimeToFlyFor);
		StartCoroutine("Countdown");
	}
	
	IEnumerator Countdown()
	{
		yield return new WaitForSeconds(timeToFlyFor);
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		flyingTowardsPoint = true;
		startTime = Time.time;
		oldPos = transform.position;

		yield return new WaitForSeconds(3);

		GameObject.Find(controllerName).SendMessage("AddCoin");
		Destroy(gameObject);
	}

	private bool flyingTowardsPoint = false;
	private float startTime;
	Vector3 oldPos;
	
	void Update()
	{
		if (flyingTowardsPoint)
		{
			// The lerp fraction reaches 1 after half a second, so 0.25 s into the glide puts the
			// coin halfway from oldPos to the point.
			transform.position = Vector3.Lerp(oldPos, coinFlyToPoint.position, (Time.time - startTime) / .5f);
		}
	}

	void OnTriggerEnter(Collider _col)
	{
		if (_col.name == "coinFlyToPoint")
		{
			GameObject.Find(controllerName).SendMessage("AddCoin");
			Destroy(gameObject);
		}
	}
}
