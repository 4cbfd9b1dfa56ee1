/*
 * Scrolls the renderer's main texture offset by scrollAmount per second, so (0.1, 0) shifts it 0.1
 * every second. A zero amount at Start disables the component.
 */
using UnityEngine;

public class MaterialScroller : MonoBehaviour 
{
	public Vector2 scrollAmount;

	void Start()
	{
		if (scrollAmount == Vector2.zero)
		{
			this.enabled = false;
		}
	}

	void Update () 
	{
		GetComponent<Renderer>().material.mainTextureOffset += scrollAmount * Time.deltaTime;
	}

	void ChangeScrollAmount(Vector2 _newAmount)
	{
		scrollAmount = _newAmount;
	}
}
