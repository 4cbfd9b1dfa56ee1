using UnityEngine;

/// <summary>
/// Holds no behaviour; Start is empty.
/// </summary>
public class CameraDistancePrompt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
