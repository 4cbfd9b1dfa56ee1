/*
 * Shows one of two object sets by screen shape: horizontal objects when the screen is wider than
 * tall, vertical ones otherwise. OnEnable applies the current shape. Update swaps only when the
 * shape strictly flips, so an exactly square screen keeps whichever set was last shown.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class OrientationChangeGameObjects : MonoBehaviour {

	public GameObject[] verticalObject;
	public GameObject[] horizontalObject;
	
	bool wideScreen;
	
	void OnEnable(){
		
		if(Screen.width > Screen.height){
			wideScreen = true;
			foreach(GameObject verticalObj in verticalObject)	verticalObj.SetActive(false);
			foreach(GameObject horizontalObj in horizontalObject) horizontalObj.SetActive(true);
		}
		else{
			wideScreen = false;
			foreach(GameObject verticalObj in verticalObject)	verticalObj.SetActive(true);
			foreach(GameObject horizontalObj in horizontalObject) horizontalObj.SetActive(false);
		}
	}
	
	void Update(){
		if(wideScreen == true && Screen.width < Screen.height ){
			wideScreen = false;
			foreach(GameObject verticalObj in verticalObject)	verticalObj.SetActive(true);
			foreach(GameObject horizontalObj in horizontalObject) horizontalObj.SetActive(false);
		}
		
		if( wideScreen == false && Screen.width > Screen.height){
			wideScreen = true;
			foreach(GameObject verticalObj in verticalObject)	verticalObj.SetActive(false);
			foreach(GameObject horizontalObj in horizontalObject) horizontalObj.SetActive(true);
		}
	}
}
