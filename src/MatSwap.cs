/*
 * Toggles the first skinned mesh renderer in its children between its original material and
 * setMaterial. The renderer and its original material are captured lazily on the first SetMap
 * call. When no skinned renderer is found, SetMap does nothing.
 */
using UnityEngine;

public class MatSwap : MonoBehaviour {

	public Material setMaterial;

	Material originalMaterial;
	Renderer rend;

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void GrabMesh() {
		rend = GetComponentInChildren<SkinnedMeshRenderer>();
		if ( rend != null ) originalMaterial = rend.material;
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void SetMap( bool value ) {

		if ( rend == null ) GrabMesh();
		if ( rend == null ) return;

		if ( !value ) rend.material = originalMaterial;
		else rend.material = setMaterial;
	}
}
