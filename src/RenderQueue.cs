using UnityEngine;

public class RenderQueue : MonoBehaviour {
	private int rendQ; // used only for pairing renderQueue with mMat.renderQueue
    private Renderer rend;
	public int renderQueue = -1;
	private Material mMat;

	// Use this for initialization
	void Start () {
		// renderQueue editable in every inspector where this component is attached
		// check to see that renderer has a material
		rend = this.GetComponent<Renderer>();
        if(rend == null)
        {
            return;
        }
		mMat = this.GetComponent<Renderer>().material;
				
		if (mMat == null)
						return;
        // -1 means the material's own queue is kept and copied into the field; any other value
        // overrides it.
        if (renderQueue == -1)
        {
            renderQueue = mMat.renderQueue;
        }
		// capture setting in each instance from Unity inspector
		else
						mMat.renderQueue = renderQueue;
						// always generate start queue based on inspector entry
						rendQ = renderQueue;
	}
		
	// Update is called once per frame
	void Update () {
		// capture changes in queue from script and update the material renderQueue
		if (mMat != null && rendQ != renderQueue)
		{ 	
			// rendQ is never updated here, so once renderQueue differs the material is written
			// again every frame.
			mMat.renderQueue = renderQueue;
		}
	}
}
