/*
 * On click, points the target HideShow's arrays at this object's arrays, replacing whatever it
 * held.
 */
using UnityEngine;

public class SetHideShowValues : MonoBehaviour
{
	public HideShow targetHideShow;
	public GameObject[] HideThese;
	public GameObject[] ShowThese;
		
	void OnClick()
	{
		targetHideShow.HideThese = HideThese;
		targetHideShow.ShowThese = ShowThese;
	}	
}
