/*
 * On click, plays clipName on the toys and sets the ground's scroll speed.
 */
using UnityEngine;

public class DigitalToyButton : MonoBehaviour {
	public string clipName;
	public Vector2 planeScroll;

	void OnClick() {
		DigitalToy.PlayAnimation(clipName);
		DigitalToyUI.scrolling = planeScroll;
	}
}
