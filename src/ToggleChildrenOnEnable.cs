/*
 * Each time it is enabled, deactivates every toggleOff object and then activates every toggleOn
 * object.
 */
using UnityEngine;

public class ToggleChildrenOnEnable : MonoBehaviour {

	public GameObject[] toggleOn;
	public GameObject[] toggleOff;

	// Use this for initialization
	void OnEnable () {
		
		foreach(GameObject go in toggleOff)
		{
			go.SetActive(false);
		}

		// Activation runs last, so an object in both lists ends up active.
		foreach(GameObject go in toggleOn)
		{
			go.SetActive(true);
		}
	}
}
