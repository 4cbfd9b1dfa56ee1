/*
 * Lays this object's children out along a circle or helix, also in edit mode. Ticking makeCircle
 * acts as a one-shot button: the next Update places the children sorted by name and clears the
 * box. mPoint then turns each child toward the parent or toward the previous child.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class MakeCircle : MonoBehaviour {

	public float	girth = 5;
	public float	height = 5;
	public bool		makeCircle = false;
	public float 	loops = 1;

	public enum PointStyle{ None, Center, Previous };
	public PointStyle mPoint;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if ( makeCircle ) {
			DOMATH();
			makeCircle = false;
		}
	}

	//----------------------------------------------------------------------------------------------
	void DOMATH() {

		// At least two children are needed; with fewer, only a warning is logged.
		if ( transform.childCount == 0 ) {
			Debug.LogWarning("No Childrens :(");
			return;
		}else if(transform.childCount == 1){
			Debug.LogWarning("One Childrens. :(");
			return;
		}

		List<Transform> children = new List<Transform>();
		for ( int i = 0; i < transform.childCount; i++ ) children.Add( transform.GetChild(i) );
		children.Sort( delegate(Transform x, Transform y) {
			return x.name.CompareTo(y.name);
		});

		for ( int i = 0; i < children.Count; i++ ) {
			// percent runs from 0 to (n-1)/n, so with loops 1 the last child stops one step short
			// of the first. With 4 children, girth 5 and height 5, child 1 has percent 0.25 and
			// lands at (5, -1.25, 0).
			float percent = (float)i / (float)children.Count;

			float scale = 1;
			Debug.Log(scale);

			float x = scale * girth * Mathf.Sin(percent * Mathf.PI * 2 * loops);
			float y = scale * girth * Mathf.Cos(percent * Mathf.PI * 2 * loops);
			float z = height * (percent - 0.5f);

			// The spiral height goes on local Y and the circle lies in the XZ plane.
			children[i].localPosition = new Vector3( x, z, y );
		}

		for ( int i = 0; i < children.Count; i++ ) {
			switch (mPoint) {

				case PointStyle.Center:
					children[i].LookAt( transform );
				break;
				case PointStyle.Previous:
					int prev = i - 1;
					// The first child wraps round to face the last one; None leaves rotations
					// unchanged.
					if ( prev < 0 ) prev = children.Count - 1;
					children[i].LookAt( children[prev] );
				break;
			}
		}
	}
}
