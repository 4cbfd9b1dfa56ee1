/*
 * Handles taps on quiz answers. A good answer plays the win sound, reports success to DTQuestions
 * and sets its winner flag; a bad one shows the done object.
 */
using UnityEngine;

public class DTAnswer : MonoBehaviour {
	public bool isGood;
	public UILabel label;
	public GameObject done;
	public AudioClip winSound, badSound;

	void Awake() {
		label = GetComponentInChildren<UILabel>();
	}

	void OnClick() {
		Debug.Log("Answer Hit");
		if(isGood) {
			NGUITools.PlaySound(winSound);
			DTQuestions.SelectGoodAnswer();
			DTQuestions.showAWinner = true;
		}
		else {
			done.SetActive(true);
			NGUITools.PlaySound(badSound);
			DTQuestions.SelectBadAnswer();
		}
	}
}
