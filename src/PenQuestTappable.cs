/*
 * Handles a quest object that needs timesToTap taps. Earlier taps replay its animation and a
 * sound; the final tap spawns a particle, plays a sound and hands itself to its questParent, which
 * destroys it.
 */
using UnityEngine;

public class PenQuestTappable : MonoBehaviour
{
	public GameObject tappedParticle;
	public bool spawnParticleAtTapPosition;
	public int timesToTap = 1;
	public AudioClip tappedSound;
	public AudioClip multiTapSound;
	[HideInInspector] public PenQuestObject questParent;
	public bool followAnimal;
	Transform targetAnimal;

	void Awake()
	{
		if (followAnimal)
		{
			targetAnimal = PenController.activePen.myAnimal.transform;
		}
	}

	void Update()
	{
		if (followAnimal)
		{
			transform.position = targetAnimal.position;
		}
	}

	public void TapQuestObject(Vector3 _tapPos)
	{
		// With timesToTap at 3, taps one and two take the first branch and tap three completes.
		timesToTap--;

		if (timesToTap > 0)
		{
			NGUITools.PlaySound(multiTapSound, 0.6f);
			if (GetComponent<Animation>() != null)
			{
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play();
			}
		}
		else
		{
			Destroy(GameObject.Instantiate(tappedParticle, spawnParticleAtTapPosition ? _tapPos : transform.position, Quaternion.identity) as GameObject, 5f);

			if (tappedSound != null)
			{
				NGUITools.PlaySound(tappedSound, 0.6f);
			}

			questParent.TappedObjective(this);
		}

	}
}
