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
		Vector2 size = ScreenSize(uir);
		Vector3 pos = transform.localPosition;
		if (setX) pos.x = positionByX * size.x;
		if (setY) pos.y = positionByY * size.y;
		transform.localPosition = pos;
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// The screen in the units of the UI: under a UIRoot the height is its active height and the
	/// width follows the screen's aspect (activeHeight 720 on a 1080x1920 screen gives 405).
	/// </summary>
	public static Vector2 ScreenSize(UIRoot _uir)
	{
		if (_uir == null) return new Vector2(Screen.width, Screen.height);
		return new Vector2(_uir.activeHeight * Screen.width / (float)Screen.height, _uir.activeHeight);
	}
}
