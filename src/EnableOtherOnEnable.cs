/*
 * Shows a target while this object is enabled and, unless turned off, hides it again when this
 * object is disabled.
 */
using UnityEngine;

public class EnableOtherOnEnable : MonoBehaviour 
{
	public GameObject targetToEnable;
	public bool alsoDisableTargetOnDisable = true;

	void OnEnable()
	{
		targetToEnable.SetActive(true);
	}

	void OnDisable()
	{
		if (alsoDisableTargetOnDisable)
		{
			targetToEnable.SetActive(false);
		}
	}
}
