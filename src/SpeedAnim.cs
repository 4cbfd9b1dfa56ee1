/*
 * On start, sets each named animation state's speed from the matching index in speed.
 */
using UnityEngine;

public class SpeedAnim : MonoBehaviour
{

	public string[] states;
	public float[] speed; 
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < states.Length; i++)
		{
			GetComponent<Animation>() [states [i]].speed = speed [i]; 
		}
	}

	void Update ()
	{

	}
}
