/*
 * Opens url with the platform's default handler whenever OnClick is received.
 */
using UnityEngine;

public class OpenURLOnTap : MonoBehaviour {

	public string url;

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnClick() {
		Application.OpenURL( url );
	}

}
