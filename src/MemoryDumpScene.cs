/*
 * Runs a fixed sequence before loading the configured main scene. It starts unloading unused
 * assets, optionally re-enables automatic rotation for every orientation, waits for the unload to
 * finish, forces a garbage collection and then loads the scene.
 */
using UnityEngine;
using System.Collections;

public class MemoryDumpScene : MonoBehaviour {

	public string 		mainSceneName;
	AsyncOperation		unload;

	public bool			rotateScreen = true;

	// Use this for initialization
	void Start () {
		StartCoroutine( Cleanup() );
	}
	

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	IEnumerator Cleanup() {

		yield return null;

		unload = Resources.UnloadUnusedAssets();

		yield return null;

		if ( rotateScreen ) {

			//NOTE: STUPID BUG FIX
			Screen.autorotateToPortrait 			= true;
			Screen.autorotateToPortraitUpsideDown 	= true;
			Screen.autorotateToLandscapeLeft 		= true;
			Screen.autorotateToLandscapeRight 		= true;

			Screen.orientation = ScreenOrientation.AutoRotation;

			// Two extra frames pass after the orientation change before the unload wait begins.
			yield return null;
			yield return null;
		}

		while ( !unload.isDone ) yield return null;

		yield return null;

		System.GC.Collect();

		yield return null;

		Application.LoadLevel( mainSceneName );

	}

}
