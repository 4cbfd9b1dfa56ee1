using UnityEngine;

public class LoadNextScene : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Debug.Log( "Detecting system memory: "+ SystemInfo.systemMemorySize);
		// Devices with 512 MB or less are dropped to quality level 1 before the first real scene
		// loads.
		if(SystemInfo.systemMemorySize <= 512){				//If the system memory is less than or equal to 512 MB, automatically set to low quality to avoid crashing.
			Debug.Log( "Low RAM, starting low quality mode.");
			QualitySettings.SetQualityLevel(1);
		}
		// Scene index 1 must be the next scene in the build list.
		Application.LoadLevel(1);
	}
}
