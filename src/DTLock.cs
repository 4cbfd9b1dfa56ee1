/*
 * Each frame, shows the lock child and enables the collider while the question at questionIndex is
 * still locked for the focused toy; a click selects that question.
 */
using UnityEngine;

public class DTLock : MonoBehaviour {
	public int questionIndex;

	GameObject mLock;
	void Awake() {
		mLock = transform.GetChild(0).gameObject;
	}

	// Update is called once per frame
	void Update () {
		if(DigitalToyUI.FocusedToy == null)
			return;
		mLock.SetActive(GetComponent<Collider>().enabled = !DTQuestions.IsUnlocked(DigitalToyUI.FocusedToy.name, questionIndex));
	}

	void OnClick() {
		if(DigitalToyUI.FocusedToy == null)
			return;
		DTQuestions.SetQuestion(DigitalToyUI.FocusedToy.name, questionIndex);
	}
}
