using UnityEngine;

/// <summary>
/// On click, hides the first list and then shows the second, so an object in both ends up shown.
/// </summary>
public class HideShow : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------
	public GameObject[] HideThese;
	public GameObject[] ShowThese;

	//----------------------------------------------------------------------------------------------
	void OnClick()
	{
		foreach (GameObject go in HideThese)
		{
			go.SetActive(false);
		}

		foreach (GameObject go in ShowThese)
		{
			go.SetActive(true);
		}
	}
}
