/*
 * Copies the public color onto the required UIWidget only when it differs from the last copied
 * value; the starting color is not pushed until it first changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class ColorWrapper : MonoBehaviour 
{
	public Color color = Color.white;

	private Color lastColor;

	private UIWidget mWidget;

	void Awake()
	{
		mWidget = GetComponent<UIWidget>();
		lastColor = color;
	}

	void Update()
	{
		if (lastColor != color)
		{
			mWidget.color = color;
			lastColor = color;
		}
	}
}
