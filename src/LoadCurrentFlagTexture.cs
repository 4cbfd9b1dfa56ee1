/*
 * On wake, sets this object's UITexture to the Resources texture named "flag_" plus the current
 * language, such as "flag_German"; a missing asset leaves it null.
 */
using UnityEngine;

public class LoadCurrentFlagTexture : MonoBehaviour {
	
	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void Awake () {
	
		GetComponent<UITexture>().mainTexture = Resources.Load( "flag_"+ LanguageDictionary.currentLanguage) as Texture;

	}
}
