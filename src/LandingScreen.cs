/*
 * Runs the landing menu: it slides panels between pages with iTween and loads the scene for the
 * chosen mode. Each Start method sets the static toy-mode flag and slides the panels to page -1.
 * At the same time it shows the loading screen and tap blocker, waits tweenTime, then loads the
 * scene asynchronously and copies its progress to every progress bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LandingScreen : MonoBehaviour
{

	
	public PositionByScreen panels;
	public UISlider[] progressBarBook;
	
	//must be set at editor
	public string BookModeSceneName;
	public string ToyModeSceneName;
	public string VRModeSceneName;
	public string GameModeSceneName;
	
	public float tweenTime = 0.25f; //make sure it's the same as on PositionByScreen
	
	public GameObject loadingScreenToggle;
	public GameObject tapBlocker;
	
	private float rat;

	void Start()
	{
		// Frees assets left over from the previous scene when the menu starts.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		loadingScreenToggle.SetActive(false);
	}

	public void ShowAbout()
	{
		StartCoroutine(TweenPanelTo(0));
	}

	public void ShowMain()
	{
		StartCoroutine(TweenPanelTo(1));
	}

	public void StartBookMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(BookModeSceneName));
	}

	public void StartToyMode()
	{
		ToyModeController.toyModeActive = true;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(ToyModeSceneName));
	}
	
	public void StartVRMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(VRModeSceneName));
	}
	
	public void StartGameMode()
	{
		ToyModeController.toyModeActive = false;
		StartCoroutine(TweenPanelTo(-1));
		StartCoroutine(LoadScene(GameModeSceneName));
	}
	
	IEnumerator LoadScene(string _scene)
	{
		loadingScreenToggle.SetActive(true);
		tapBlocker.SetActive(true);
		
		// Waiting tweenTime lets the panel slide finish before the load begins.
		yield return new WaitForSeconds(tweenTime);
		
		//force scene changes with screen orientation, but also re-enable everything else before the landing screen goes dark (by pausing for 2 frames), so the user doesn't sit in a black screen so long.
		if(_scene == GameModeSceneName)
		{
			yield return null;
			yield return null;
			// Game mode switches to landscape, with two frames before and after so the rest of the
			// UI can refresh first.
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			yield return null;
			yield return null;
		}
		
		AsyncOperation aso = Application.LoadLevelAsync(_scene);
		while (!aso.isDone)
		{
			foreach (UISlider us in progressBarBook)
			{
				us.value = aso.progress;
			}
			yield return null;
		}
	}

	IEnumerator TweenPanelTo(int pageIndex)
	{
		// The loop ends only when an onupdate callback reports exactly pageIndex; 0.05 is no page
		// index, so a stale value can't end the wait early.
		rat = 0.05f;
		float start = panels.positionByX;
		iTween.ValueTo(gameObject,
					   iTween.Hash("from", start,
								   "to", pageIndex,
								   "time", tweenTime,
								   "onupdatetarget", gameObject,
								   "onupdate", "TweenPanels",
								   "easetype", iTween.EaseType.spring));
		while (rat != pageIndex)
		{
			yield return null;
		}
	}

	void TweenPanels(float newValue)
	{
		rat = newValue;
		panels.positionByX = newValue;
	}
}
