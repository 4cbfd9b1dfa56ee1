/*
 * Shows a page image on a renderer, taken from the array that matches the current language and
 * chosen by NGUI toggles whose names end in the page index. Start shows index 3. An index outside
 * the chosen array, or a language without an array, leaves the current texture as it is.
 */
using UnityEngine;

public class PagePreview : MonoBehaviour {

	public Texture2D[] pages;
	public Texture2D[] pages_Chinese;
	public Texture2D[] pages_German;
	public Texture2D[] pages_Greek;
	public Texture2D[] pages_Italian;
	public Texture2D[] pages_Russian;
	public Texture2D[] pages_Spanish;

	public Renderer pagePreview;

	//-----------------------------------------------------------------------------------
	public void ChangePage() {
		// Ignores the callback for a toggle switching off, so only the newly selected toggle picks
		// the page.
		if ( !(UIToggle.current as UIToggle).value ) return;
		
		// The index comes from the toggle's name, so "Page5" gives 5.
		int index = int.Parse( (UIToggle.current as UIToggle).name.Replace( "Page", string.Empty ) );
		GetPage( index );
	}
	
	//-----------------------------------------------------------------------------------
	void Start () {
		GetPage(3);
	}
	
	//-----------------------------------------------------------------------------------
	private void GetPage ( int _int ){
		// Each language reads its own array, and "English" uses the unsuffixed pages array.
		if(LanguageDictionary.currentLanguage == "English"){
			if( _int < pages.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "Chinese"){
			if( _int < pages_Chinese.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_Chinese[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "German"){
			if( _int < pages_German.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_German[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "Greek"){
			if( _int < pages_Greek.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_Greek[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "Italian"){
			if( _int < pages_Italian.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_Italian[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "Russian"){
			if( _int < pages_Russian.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_Russian[_int];
			}
		}
		else if(LanguageDictionary.currentLanguage == "Spanish"){
			if( _int < pages_Spanish.Length && _int >= 0){
				pagePreview.material.mainTexture = (Texture)pages_Spanish[_int];
			}
		}
	}
}
