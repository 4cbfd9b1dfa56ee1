/*
 * Gives a scene object animation, sound and particle hooks. It cross-fades a named clip, plays a
 * sound through an AudioSource that it adds if none exists, and plays ps only when ps is set.
 */
using UnityEngine;

public class VRSceneAnim : MonoBehaviour {

	public Animation animal;
	public ParticleSystem ps;

	public void PlayAnimation(string anim)
	{
		animal.CrossFade(anim);
	}

	public void PlaySound(AudioClip sound)
	{
		if (GetComponent<AudioSource>() == null)
		{
			gameObject.AddComponent<AudioSource>();
		}

		GetComponent<AudioSource>().clip = sound;
		GetComponent<AudioSource>().Play();
	}

	public void PlayParticle()
	{
		if (ps != null)
		{
			ps.Play();
		}
	}

}
