/*
 * Drives focusing on one digital toy: hiding the others, enlarging it, and dissolving a ground
 * plane in beneath it and back out. The static isDoingMagic acts as a lock. SetGroundToFrame and
 * SetGroundToNone set it and start a coroutine on MainController.i, which clears it when the
 * transition ends, and the entry points return early while it is set. Other scripts read the
 * static FocusedToy to decide what to show. Update scrolls the ground texture and switches between
 * the solo and focus panels based on tracking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DigitalToyUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake; the static methods route through it, so an instance must exist in the scene.
	/// </summary>
	static DigitalToyUI i;

	string TEXT_TAP_SOMETHING { get { return LanguageDictionary.GetText("DTTap"); } }

	Renderer[] groundRends;

	public UILabel selectedToyLabel;

	public GameObject ground;
	public static Vector2 scrolling = Vector2.zero;

	public AudioClip audioUp, audioDown;

	public GameObject soloUI, focusUI;
	public UILabel focusHereText;

	public static bool ShouldBeShown(DigitalToy dt) {
		// With no toy focused every toy is shown; otherwise only the focused one is.
		if(FocusedToy == null)
			return true;
		return FocusedToy == dt;
	}

	static bool isDoingMagic = false;
	public static DigitalToy FocusedToy = null;

	void Awake() {
		i = this;
	}

	void Start () {
		groundRends = ground.GetComponentsInChildren<Renderer>();
		ground.SetActive(false);
		soloUI.SetActive(false);
		focusUI.SetActive(false);
	}

	public static void ToggleFocus(DigitalToy dt) {
		// Starts focusing only when nothing is focused; unfocusing goes through ClearFocus.
		if(FocusedToy == null)
			SetFocus(dt);
	}

	public static void SetFocus(DigitalToy dt) {
		if(isDoingMagic)
			return;
		i.SetGroundToFrame(dt);
	}

	public static void ClearFocus() {
		if(isDoingMagic)
			return;
		i.SetGroundToNone();
	}

	public void ShowAllCreatures() {
		if(isDoingMagic)
			return;
		SetGroundToNone();
	}

	IEnumerator coSetGroundFrame(DigitalToy dt) {
		// Refuses to focus a second toy and releases the lock that SetGroundToFrame set.
		if(FocusedToy != null) {
			Debug.Log("Why.");
			isDoingMagic = false;
			yield break;
		}
		FocusedToy = dt;
		UILabel label = selectedToyLabel;
		{
			string text = LanguageDictionary.GetText(FocusedToy.name);
			focusHereText.text = text;
			label.text = text;
		}
		foreach(DigitalToy tDt in DigitalToy.activeToys) {
			if(FocusedToy != tDt)
				MainController.i.StartCoroutine( tDt.HideChild() );
		}
		yield return new WaitForSeconds(.5f);
		float tweenTime = .5f;
		while(tweenTime > 0) {
			// tweenTime falls from 0.5 to 0, so the lerp factor goes from 1 to 0 and the scale
			// grows from 1 to 1.5, reaching 1.25 halfway.
			FocusedToy.mChild.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1, tweenTime / .5f);
			tweenTime -= Time.deltaTime;
			yield return null;
		}
		FocusedToy.mChild.transform.localScale = Vector3.one * 1.5f; 
		ground.SetActive(true);
		// Parenting the ground to the toy makes it follow the tracked target; the cull chamber
		// moves under the ground, slightly below it.
		ground.transform.parent = FocusedToy.transform;
		ground.transform.localPosition = Vector3.zero;
		ground.transform.localRotation = Quaternion.identity;
		FocusedToy.cullChamber.transform.parent = ground.transform;
		FocusedToy.cullChamber.transform.localPosition = -Vector3.up * .02f;
		yield return MainController.i.StartCoroutine(coShowGround(.5f));
		yield return null;
		isDoingMagic = false;
	}


	IEnumerator coSetGroundNone() {
		if(FocusedToy == null) {
			Debug.Log("Why.");
			yield break;
		}
		foreach(DigitalToy tDt in DigitalToy.activeToys) {
			if(FocusedToy != tDt)
				MainController.i.StartCoroutine(tDt.ShowChild(false));
		}
		yield return MainController.i.StartCoroutine(coHideGround(.5f));
		float tweenTime = .5f;
		while(tweenTime > 0) {
			// Mirrors the focus tween: the scale shrinks from 1.5 back to 1.
			FocusedToy.mChild.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.5f, tweenTime / .5f);
			tweenTime -= Time.deltaTime;
			yield return null;
		}
		FocusedToy.mChild.transform.localScale = Vector3.one; 
		yield return new WaitForSeconds(.5f);
		// The ground and cull chamber return to their original parents before FocusedToy is
		// cleared, because the chamber is reached through it.
		ground.transform.parent = null;
		ground.SetActive(false);
		selectedToyLabel.text = TEXT_TAP_SOMETHING;
		focusHereText.text = string.Empty;
		FocusedToy.cullChamber.transform.parent = FocusedToy.transform;
		FocusedToy.cullChamber.transform.localPosition = Vector3.zero;
		FocusedToy = null;
		yield return null;
		isDoingMagic = false;
	}
	IEnumerator coShowGround(float timeToFade = 1f) {
		float start = Time.realtimeSinceStartup;
		// Progress is measured in real time, so Time.timeScale does not affect it. With timeToFade
		// 0 the first ratio is not below 1, so the loop is skipped and the final value is set at
		// once.
		float elapse = (Time.realtimeSinceStartup - start) / timeToFade;
		while(elapse < 1f) {
			foreach(var r in groundRends) {
				r.material.SetFloat("_DissolvePower", DissolveMultiplier(elapse));
			}
			elapse = (Time.realtimeSinceStartup - start) / timeToFade;
			yield return null;
		}
		foreach(var r in groundRends) {
			r.material.SetFloat("_DissolvePower", DissolveMultiplier(1f));
		}
	}

	IEnumerator coHideGround(float timeToFade = 1f) {
		float start = Time.realtimeSinceStartup;
		float elapse = (Time.realtimeSinceStartup - start) / timeToFade;
		while(elapse < 1f) {
			foreach(var r in groundRends) {
				r.material.SetFloat("_DissolvePower", DissolveMultiplier(1f - elapse));
			}
			elapse = (Time.realtimeSinceStartup - start) / timeToFade;
			yield return null;
		}
		foreach(var r in groundRends) {
			r.material.SetFloat("_DissolvePower", DissolveMultiplier(0f));
		}
	}

	float DissolveMultiplier(float scale) {
		// Maps progress 0..1 linearly to dissolve power -0.15..0.75; for example, 0.5 gives 0.3,
		// and the end cases match the formula.
		if(scale == 1f)
			return .75f;
		else if(scale == 0f)
			return -.15f;
		else
			return -.15f + scale * .9f;
	}

	void SetGroundToFrame(DigitalToy dt) {
		if(isDoingMagic) {
			return;
		}
		scrolling = Vector2.zero;
		DigitalToy.PlayAnimation("idle_1");
		// The lock is set before the coroutine starts, so repeated taps during the transition are
		// ignored.
		isDoingMagic = true;
		MainController.i.StartCoroutine(coSetGroundFrame(dt));

		GetComponent<AudioSource>().clip = audioUp;
		GetComponent<AudioSource>().Play();
	}
	void SetGroundToNone() {
		if(FocusedToy == null || isDoingMagic) {
			return;
		}
		scrolling = Vector2.zero;
		DigitalToy.PlayAnimation("idle");
		isDoingMagic = true;
		MainController.i.StartCoroutine(coSetGroundNone());

		GetComponent<AudioSource>().clip = audioDown;
		GetComponent<AudioSource>().Play();
		
		selectedToyLabel.text = TEXT_TAP_SOMETHING;
		soloUI.SetActive(false);
	}
	/// <summary>
	/// Resets everything at once without tweens, showing all toys and releasing the lock.
	/// </summary>
	void SetGroundToNoneInstant() {
		scrolling = Vector2.zero;
		DigitalToy.PlayAnimation("idle");
		ground.transform.parent = null;
		ground.SetActive(false);
		if(FocusedToy != null) {
			FocusedToy.cullChamber.transform.parent = FocusedToy.transform;
			FocusedToy.cullChamber.transform.localPosition = Vector3.zero;
			FocusedToy = null;
		}
		MainController.i.StartCoroutine(coShowGround(0));
		foreach(DigitalToy dt in DigitalToy.activeToys) {
			dt.SetShown();
		}
		isDoingMagic = false;

		selectedToyLabel.text = TEXT_TAP_SOMETHING;
		soloUI.SetActive(false);
	}

	void Update() {
		if(scrolling != Vector2.zero) {
			foreach(var r in groundRends) {
				r.material.mainTextureOffset += Time.deltaTime * scrolling;
			}
		}
		// Scrolling stops when tracking is lost or the focused toy is no longer among the active
		// toys.
		if(!DigitalToy.isTracking || !DigitalToy.activeToys.Contains(FocusedToy)) {
			scrolling = Vector2.zero;
		}
		if(DigitalToy.isTracking) {
			// During a transition, or with nothing focused, both panels hide. An active focused
			// toy shows the solo panel; otherwise the focus prompt shows.
			if(FocusedToy == null || isDoingMagic) {
				if(soloUI.activeSelf)
					soloUI.SetActive(false);
				if(focusUI.activeSelf)
					focusUI.SetActive(false);
			}
			else if(FocusedToy.isActive) {
				if(focusUI.activeSelf)
					focusUI.SetActive(false);
				if(!soloUI.activeSelf)
					soloUI.SetActive(true);
			}
			else {
				if(!focusUI.activeSelf)
					focusUI.SetActive(true);
				if(soloUI.activeSelf)
					soloUI.SetActive(false);
			}
		}
	}
}
