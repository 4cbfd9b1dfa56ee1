using UnityEngine;

/// <summary>
/// Keeps the object at a fraction of the screen from its parent's origin, in the units of the UI it
/// sits under (plain pixels when there is no UIRoot above it). Each axis is written only while its
/// set flag is on, so a caller can take that axis over (as the viewer does while dragging).
/// </summary>
public class PositionByScreen : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------
	public float positionByX;
	public float positionByY;
	public bool setX = true;
	public bool setY = true;

	//----------------------------------------------------------------------------------------------
	private UIRoot uir;

	//----------------------------------------------------------------------------------------------
	void Awake()
	{
		uir = GetComponentInParent<UIRoot>();
	}

	//----------------------------------------------------------------------------------------------
	void Update()
	{
		float width = Screen.width;
		float height = Screen.height;

		// Under a UIRoot the height is its active height and the width follows the screen's
		// aspect: activeHeight 720 on a 1080x1920 screen gives 405.
		if (uir != null)
		{
			height = uir.activeHeight;
			width = height * Screen.width / Screen.height;
		}

		Vector3 pos = transform.localPosition;
		if (setX) pos.x = positionByX * width;
		if (setY) pos.y = positionByY * height;
		transform.localPosition = pos;
	}
}
