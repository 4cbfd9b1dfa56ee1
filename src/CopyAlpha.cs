using UnityEngine;

public class CopyAlpha : MonoBehaviour {

	public UIWidget widget;
	public bool inverse;
	UIWidget mWidget;

	// Use this for initialization
	void Start () {
		mWidget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
		if(inverse) {
			// With inverse set, this widget fades in as the source fades out: 0.3 becomes 0.7.
			mWidget.alpha = 1 - widget.alpha;
		}
		else {
			mWidget.alpha = widget.alpha;
		}
	}
}
