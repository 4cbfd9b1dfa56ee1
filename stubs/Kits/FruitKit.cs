// Stand-in for the fruit-slicing minigame kit: the items that take `divide` by splitting in two (the
// halves have no Rigidbody, so they are not sliced again), and the camera shake a bomb adds.
using UnityEngine;

public class FruitItem : MonoBehaviour
{
	void divide()
	{
		Destroy(GetComponent<Rigidbody>());
		GameObject half = new GameObject(name + " half");
		half.transform.position = transform.position + Vector3.right * 0.5f;
		half.transform.parent = transform.parent;
		transform.position -= Vector3.right * 0.5f;
		Debug.Log(name + " sliced");
	}
}

/// <summary>Shakes the camera it is added to for half a second, then puts it back and removes itself.</summary>
public class NinjaShakeObject : MonoBehaviour
{
	Vector3 start;
	float left = 0.5f;

	void Start() { start = transform.localPosition; }

	void Update()
	{
		left -= Time.deltaTime;
		if (left > 0f)
		{
			transform.localPosition = start + Random.insideUnitSphere * 0.5f;
			return;
		}
		transform.localPosition = start;
		Destroy(this);
	}
}
