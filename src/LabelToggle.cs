/*
 * Holds one static show flag for every LabelToggle. Each instance registers in a static list on
 * Awake, takes on the flag at once, and leaves the list when destroyed, so ToggleLabels switches
 * all live ones together.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelToggle : MonoBehaviour
{
	private static bool isShow = true;

	private static List<LabelToggle> allToggles;

	public static bool isShowing{get{return isShow;}}
	
	public static void ToggleLabels(bool show)
	{
		isShow = show;
		if (allToggles != null)
		{
			foreach (LabelToggle lT in allToggles)
			{
				if (isShow) lT.Show();
				else lT.Hide();
			}
		}
	}

	private void Show()
	{
		gameObject.SetActive(true);
	}

	private void Hide()
	{
		try
		{
			UIToggle uIToggle = gameObject.GetComponent<UIToggle>();
			// A toggle that is on gets an instant-tween OnClick before hiding; any exception here,
			// such as having no UIToggle, is swallowed.
			if(Viewer.isActive && uIToggle.value == true)
			{
				uIToggle.instantTween = true;
				gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				uIToggle.instantTween = false;
			}
		}
		catch (System.Exception)
		{
			
		}
		gameObject.SetActive(false);
	}

	private void Awake()
	{
		if (allToggles == null) allToggles = new List<LabelToggle>();

		allToggles.Add(this);
		if (isShow == false)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}

	private void OnDestroy()
	{
		allToggles.Remove(this);
	}
}
