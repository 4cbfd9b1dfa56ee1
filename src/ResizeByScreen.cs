using UnityEngine;

/// <summary>
/// Sizes the object to a share of the screen, in the units of the UI it sits under: a widget's
/// width and height, otherwise the local scale. An axis whose percent is 0 is left alone.
/// </summary>
public class ResizeByScreen : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------
	public float percentWidth;
	public float percentHeight;

	//----------------------------------------------------------------------------------------------
	private UIRoot uir;
	private UIWidget widget;

	//----------------------------------------------------------------------------------------------
	void Awake()
	{
		uir = GetComponentInParent<UIRoot>();
		widget = GetComponent<UIWidget>();
	}

	//----------------------------------------------------------------------------------------------
	void Update()
	{
		Vector2 size = PositionByScreen.ScreenSize(uir);
		float width = size.x;
		float height = size.y;

		if (widget != null)
		{
			if (percentWidth != 0) widget.width = Mathf.RoundToInt(percentWidth * width);
			if (percentHeight != 0) widget.height = Mathf.RoundToInt(percentHeight * height);
		}
		else
		{
			Vector3 scale = transform.localScale;
			if (percentWidth != 0) scale.x = percentWidth * width;
			if (percentHeight != 0) scale.y = percentHeight * height;
			transform.localScale = scale;
		}
	}
}
