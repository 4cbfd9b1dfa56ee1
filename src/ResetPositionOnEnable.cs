/*
 * Resets the UIScrollView on this object to its start position each time it is enabled.
 */
using UnityEngine;

public class ResetPositionOnEnable : MonoBehaviour {

    UIScrollView mPanel;

    private void Awake()
    {
        mPanel = GetComponent<UIScrollView>();
    }

	void OnEnable () {
            mPanel.ResetPosition();
    }
}
