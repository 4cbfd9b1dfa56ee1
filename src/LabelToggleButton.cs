/*
 * Keeps a UIToggle in step with LabelToggle's shared flag every frame; a click pushes the toggle's
 * value out to every label.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class LabelToggleButton : MonoBehaviour
{
	private UIToggle toggle;

	private void Awake()
	{
		toggle = GetComponent<UIToggle>();
	}

	private void OnClick()
	{
		LabelToggle.ToggleLabels(toggle.value);
	}

	private void OnEnable()
	{
		toggle.value = LabelToggle.isShowing;
	}

	private void Update()
	{
		if (toggle.value != LabelToggle.isShowing)
		{
			toggle.value = LabelToggle.isShowing;
		}
	}
}
