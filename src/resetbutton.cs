/*
 * On click, calls ResetAnimation on MainController.i.
 */
using UnityEngine;

public class resetbutton : MonoBehaviour {

	void OnClick()
	{
        MainController.i.ResetAnimation();
	}

}
