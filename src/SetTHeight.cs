using UnityEngine;

public class SetTHeight : MonoBehaviour {

	public Terrain t;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 pos = transform.position;
		// Keeps the object 4 units below the terrain surface under it, every frame.
		pos.y = t.SampleHeight(pos) - 4;
		transform.position = pos;
	}
}
