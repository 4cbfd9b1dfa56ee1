using UnityEngine;

/// <summary>
/// Copies the target label's text every frame, in the editor as well.
/// </summary>
[ExecuteInEditMode()]
[RequireComponent(typeof(UILabel))]
public class MatchLabelValue : MonoBehaviour {
	
	public UILabel targetLabel;
	private UILabel myLabel;

	// Use this for initialization
	void Awake () {
		myLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		if ( myLabel.text != targetLabel.text ) {
			myLabel.text = targetLabel.text;
		}
	}
}
