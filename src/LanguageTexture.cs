/*
 * Swaps a UI texture, or failing that a renderer's material texture, for the localized version
 * looked up by the current texture's name. Enabled instances sit in a static list that
 * UpdateAllTextures walks. Start updates immediately only when the dictionary is already ready, so
 * an instance that starts earlier depends on a later UpdateAllTextures call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageTexture : MonoBehaviour {
	
	static List<LanguageTexture> allTextures;

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public static void UpdateAllTextures() {
		if ( allTextures == null ) return;
		foreach ( LanguageTexture lt in allTextures ) {
			// The null test uses Unity's object comparison, so entries whose objects were
			// destroyed are skipped.
			if ( lt != null ) lt.UpdateTexture();
		}
	}
	
	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnEnable() {
		if ( allTextures == null ) allTextures = new List<LanguageTexture>();
		allTextures.Add( this );
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void Start() {
		if ( LanguageDictionary.isReady ) UpdateTexture();
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnDisable() {
		allTextures.Remove( this );
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void UpdateTexture() {
	
		UITexture uiTexture = GetComponent<UITexture>();

		if ( uiTexture != null ) {
			// The name of the texture currently assigned is the lookup key, so it must be a name
			// the dictionary knows. When a UITexture exists, the renderer is never touched.
			uiTexture.mainTexture = LanguageDictionary.GetTexture( uiTexture.mainTexture.name );
			return;
		}

		// Renderer.material gives this renderer its own material instance, so the swap does not
		// change other objects sharing that material.
		Material material = GetComponent<Renderer>().material;

		if ( material != null ) {
			material.mainTexture = LanguageDictionary.GetTexture( material.mainTexture.name );
			return;
		}
	}
}
