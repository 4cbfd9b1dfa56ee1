/*
 * Resizes a UI widget, or the transform when there is no widget, to setScale times the UI root's
 * width in virtual pixels. It recomputes whenever the screen width or setScale changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleGraphic : MonoBehaviour {
	UIRoot uir;
	UIWidget widget;
	float setWidth;
	float mScale = 1f;
	public float setScale = 1f;

	void OnEnable () {
		uir = FindObjectOfType(typeof (UIRoot)) as UIRoot;
		widget = GetComponent<UIWidget> ();
		
		if(widget != null) {
			transform.localScale = Vector3.one;
		}
		setWidth = Screen.width;

		UpdateScale();
	}

	void Update () {
		if((setWidth != Screen.width) || (setScale != mScale)) {
			UpdateScale();
			setWidth = Screen.width;
			mScale = setScale;
		}
	}

	void UpdateScale () {
		// For example, activeHeight 720 on a 1920x1080 screen gives 1280. A widget 640 wide with
		// setScale 0.5 then gets scale 1, and its height keeps the same ratio.
		float newBounds = (float) uir.activeHeight / (float)Screen.height * Screen.width;
		float scale = 1f;

		if(widget != null) {
			scale = newBounds /widget.width * setScale;
			widget.width = (int)(widget.width * scale);
			widget.height = (int)(widget.height * scale);
		} else {
			scale = newBounds / transform.localScale.x * setScale;
			transform.localScale *= scale;
		}
	}
}
