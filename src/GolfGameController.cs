/*
 * Runs the golf minigame's screens and reward. Start raises gravity and spawns a random level
 * prefab, and DismissIntro switches GameManager into PLAY. HoleInOne and NotHoleInOne set the
 * reward and call GameOver, which banks the coins and sets gravity back to -9.81. Screens slide on
 * unscaled real time, so slides still run while the game is paused.
 */
using UnityEngine;
using System.Collections;

public class GolfGameController : MonoBehaviour
{

	public GameObject introScreen;
	public GameObject gameOverScreen;
	public GameObject hudScreen;
	public GameObject pauseScreen;
	public UILabel gameOverCoinsEarned;
	public UILabel totalCoinsLabel;

	private int coinsEarned = 0; 
	private int currentCoins;
	public GameObject[] levelPrefabs;

	public GameScript gameScript; 

	private void Start ()
	{
		// Physics.gravity is global and outlasts scene loads, so GameOver and BackToMenu set it
		// back to -9.81.
		Physics.gravity = new Vector3 (0.0f, -59.0f, 0.0f);
		currentCoins = PlayerPrefs.GetInt ("currentCoins", 300);
		// Picks a prefab from the full array; Random.Range with ints leaves out the upper bound.
		Instantiate (levelPrefabs [Random.Range (0, levelPrefabs.Length)], Vector3.zero, Quaternion.identity); 
	}

	public void DismissIntro ()
	{
		StartCoroutine (SlideScreenCo (introScreen, Vector3.up * 1000.0f)); 
		GameManager.enterState(GameScript.State.PLAY.ToString()); 	
	}

	/////////////////// TWEENING STUFF IS PURPOSELY NOT DONE WITH ITWEEN BECAUSE THAT SPELLIB CAN INTERFEAR WITH THE MINIGAME EFFECTS BUT NOT THIS ///////////////////
	private IEnumerator SlideScreenCo (GameObject screen, Vector3 end)
	{
		// Measures real time so that a time scale of zero does not stall the slide. After 0.1
		// seconds r is 0.4, and the final assignment snaps to the end point.
		float t = Time.realtimeSinceStartup; 
		Vector3 start = screen.transform.localPosition; 
		while (Time.realtimeSinceStartup < t + 0.25f)
		{
			float r = (Time.realtimeSinceStartup - t) / 0.25f; 

			screen.transform.localPosition = Vector3.Lerp (start, end, r); 

			yield return null;
		}
		screen.transform.localPosition = end;
	}

	public void GameOver ()
	{
		PenGameSelectionScreen.achievementEarned = true; 
		hudScreen.SetActive (false); 
		StartCoroutine (SlideScreenCo (gameOverScreen, Vector3.zero));
		// Reads coinsEarned, so callers set it first, as HoleInOne and NotHoleInOne do.
		gameOverCoinsEarned.text = coinsEarned.ToString (); 
		PenPlayerStats.AddCoins (coinsEarned); 
		Physics.gravity = new Vector3 (0.0f, -9.81f, 0.0f);
		totalCoinsLabel.text = LanguageDictionary.GetText ("CoinsGained").Replace ("##", PenPlayerStats.playerCoins.ToString ());
	}

	private void HoleInOne ()
	{
		coinsEarned = 50;
		GameOver (); 
	}

	private void NotHoleInOne ()
	{
		coinsEarned = 5; 
		GameOver (); 
	}

	public void Pause ()
	{
		pauseScreen.SetActive (true); 
	}

	public void UnPause ()
	{
		StartCoroutine (UnPauseRoutine ()); 
	}

	private IEnumerator UnPauseRoutine ()
	{
		// The pause screen is hidden one frame after the call, not at once.
		yield return null;
		pauseScreen.SetActive (false); 
	}

	public void NewLevel ()
	{
		// Detaches the game script's listeners before the scene reloads.
		gameScript.RemoveListeners(); 
		Application.LoadLevel ("GolfGame"); 
	}

	public void BackToMenu ()
	{
		Physics.gravity = new Vector3 (0.0f, -9.81f, 0.0f);
		Application.LoadLevel ("MemoryDumpScenePen");
	}

}
