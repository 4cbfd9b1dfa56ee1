using UnityEngine;

public class FootstepParticles : MonoBehaviour {
	public GameObject ParticlePrefab;
	public Transform[] SpawnTransforms;

	public bool PlaySound = false;

	/// <summary>
	/// Called with a spawn-point index, as an animation event; an index outside SpawnTransforms
	/// throws.
	/// </summary>
	public void SpawnParticle(int _index)
	{
		Instantiate (ParticlePrefab, SpawnTransforms [_index].position, Quaternion.identity );
		//Check if we want to to play sound when animation spawns this particle
		if(PlaySound && GetComponent<AudioSource>() != null)
		{
			// Stopping first restarts the clip on each footstep, and the random pitch of ±10%
			// keeps repeated steps from sounding the same.
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
			GetComponent<AudioSource>().Play();
		}
	}
}
