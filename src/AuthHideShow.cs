/*
 * On click, activates the non-null show objects and then deactivates the non-null hide objects, so
 * an object in both ends hidden.
 */
using UnityEngine;

public class AuthHideShow : MonoBehaviour
{
	public GameObject[] hide; 
	public GameObject[] show; 

	void OnClick ()
	{
		foreach (GameObject aShow in show)
		{
			if (aShow != null)
			{
				aShow.SetActive (true);
			}
		}

		foreach (GameObject aHide in hide)
		{
			if (aHide != null)
			{
				aHide.SetActive (false);
			}
		}
	}
}
