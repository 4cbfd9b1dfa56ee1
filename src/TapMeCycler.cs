/*
 * While running, moves tapMe to each tap target in turn with wrap-around, squeezes it to 75% and
 * back, then waits timeBetweenTaps; with the defaults one cycle takes 2.5 s.
 */
using UnityEngine;
using System.Collections;

public class TapMeCycler : MonoBehaviour {

	public GameObject tapMe;
	public Transform[] tapTargets;
	int tapTargetsIndex;
	public float timeBetweenTaps = 1f;

	// Use this for initialization
	void OnEnable() {
		StartCoroutine(TapCycle());
	}

	IEnumerator TapCycle()
	{
		while(true)
		{
			// The index advances before it is used and is not reset on enable, so the first move
			// goes to tapTargets[1], or to [0] when there is only one target.
			tapTargetsIndex++;
			if(tapTargetsIndex >= tapTargets.Length) tapTargetsIndex = 0;

			iTween.MoveTo(tapMe, iTween.Hash("position", tapTargets[tapTargetsIndex].position, "time", 1f, "isLocal", false));
			yield return new WaitForSeconds(1f);
			
			iTween.ScaleTo(tapMe, Vector3.one * 0.75f, 0.25f);
			yield return new WaitForSeconds(0.25f);
			iTween.ScaleTo(tapMe, Vector3.one, 0.25f);
			yield return new WaitForSeconds(0.25f);

			yield return new WaitForSeconds(timeBetweenTaps);
		}
	}
}
