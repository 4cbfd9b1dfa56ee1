/*
 * While the mouse button is held, moves a trail to the pointer and slices every matching food
 * object under it. Each slice grants points based on its height, while hitting a bomb ends the
 * game. Start raises gravity and time scale for the round, and OnDestroy restores them.
 */
using UnityEngine;

public class FruitCutterGameController : MonoBehaviour {

	public Camera gameCamera;
	public TrailRenderer dragTrail;
	public GameObject splashPointsPrefab;
	public GameObject explosionPrefab;
	public FruitNinjaController sceneController;
	private Vector3 originalGravity = Vector3.zero;
	private bool isPlaying = true;
	// Use this for initialization
	void Start () 
	{
		// Physics.gravity and Time.timeScale are global, so the original gravity is kept here and
		// both values are reset in OnDestroy.
		originalGravity = Physics.gravity;
		Vector3 newGravity = originalGravity;
		newGravity.y = -30;
		Physics.gravity = newGravity;
		Time.timeScale = 1.5f;
	}
	
	private Vector3 GetGameWorldPointAtInput()
	{
		Vector3 worldPoint = Vector3.zero;
		RaycastHit hit;
		Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition); 
		if (Physics.Raycast(ray,out hit))
		{
			worldPoint = hit.point;
		}
		// Keeps the trail at a fixed depth. When the ray hits nothing, x and y stay 0 and the
		// trail goes to (0, 0, -80).
		worldPoint.z = -80;
		return worldPoint;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButton(0) && isPlaying) {
			dragTrail.transform.position = GetGameWorldPointAtInput();
			CheckSliceItems();
		}
	}
	
	
	/// <summary>
	/// Case-insensitive substring test on the object name, so a name like "Bacon(Clone)" counts as
	/// a target.
	/// </summary>
	public bool IsHitObject(string hitObject)
	{
		if (hitObject.ToUpper().Contains("BACON")) return true;
		if (hitObject.ToUpper().Contains("CHICKEN")) return true;
		if (hitObject.ToUpper().Contains("SAUSAGE")) return true;
		if (hitObject.ToUpper().Contains("ROAST")) return true;
		if (hitObject.ToUpper().Contains("BOMB")) return true;
		if (hitObject.ToUpper().Contains("STEAK")) return true;
		return false;
	}
	
	private void CheckSliceItems()
	{
		Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
		// RaycastAll returns every collider along the ray, so several items can be cut in one
		// frame.
		RaycastHit[] hitList = Physics.RaycastAll(ray);
		foreach (RaycastHit hitInfo in hitList)
		{
			GameObject hitObject = hitInfo.collider.gameObject;
			if (IsHitObject(hitObject.name) && hitObject.GetComponent<Rigidbody>() != null)
			{
				if (hitObject.name.ToUpper().Contains("BOMB")) {
					Instantiate(explosionPrefab, hitObject.transform.position, Quaternion.identity);
					Destroy(hitObject);
					if (isPlaying) sceneController.GameOver();
					gameCamera.gameObject.AddComponent<NinjaShakeObject>();
					// After a bomb, slicing stops, but the rest of this frame's hits are still
					// handled; a second bomb among them does not end the game again.
					isPlaying = false;
				} else {
					GrantPoints(hitObject.transform.position);
					// SendMessage uses its default options here, which log an error if no
					// component on the object handles "divide".
					hitObject.SendMessage("divide");
				}
			}
		}
		
	}
	
	private void GrantPoints(Vector3 pos)
	{
		GameObject splashGameObject = (GameObject)Instantiate(splashPointsPrefab, pos, Quaternion.identity);
		// Points are the height rounded to an integer times ten, made positive. For example, y =
		// -3.6 rounds to -4, giving -40 and then 40.
		int pointsToGrant = Mathf.RoundToInt(pos.y) * 10;
		
		if (pointsToGrant < 0) pointsToGrant *= -1;
		
		splashGameObject.GetComponent<TextMesh>().text = "+" + pointsToGrant;
		
		sceneController.AddPoints(pointsToGrant);
		sceneController.SpawnCoin(pos);
	}
	
	void OnDestroy()
	{
		Time.timeScale = 1f;
		Physics.gravity = originalGravity;
	}
	
	
}
