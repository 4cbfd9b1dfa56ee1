using UnityEngine;

/// <summary>
/// Tapped in the pen, the maestro strikes up the music on this object's AudioSource.
/// </summary>
public class PenMaestroCollider : MonoBehaviour
{
	//----------------------------------------------------------------------------------------------
	public void OnClick()
	{
		GetComponent<AudioSource>().Play();
	}
}
