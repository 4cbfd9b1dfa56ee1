/*
 * Shows a random fact each time the object is enabled; the integer range excludes its max, so
 * every entry can come up.
 */
using UnityEngine;

public class FunFactRandomizer : MonoBehaviour 
{
	public UILabel funFactLabel;

	public string[] funFacts;

	void OnEnable()
	{
		funFactLabel.text = funFacts[Random.Range(0, funFacts.Length)];
	}
}
