/*
 * Labels a node with a NodeInfo, finds the nearest DataNode above it, and on click hands itself to
 * Viewer.SetNodeLabel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LabelNode : MonoBehaviour {

    private DataNode mParentData;
    public NodeInfo nInfo;
    public string info { get { return nInfo.definition; } }
    public string infoKey { get { return nInfo.category + "_" + nInfo.subCategory; } }
    public DataNode parentNode {
        get {
            // Found lazily as well, because in edit mode this may be read before Start.
            if (mParentData == null) { mParentData = transform.GetComponentInParents<DataNode>(); }
            return mParentData;
        }
    }



	void Start () {
		mParentData = transform.GetComponentInParents<DataNode>();
	}

	void OnClick()
	{
        Viewer.SetNodeLabel(this);
	}
}
