/*
 * Drives an animal's looping idle behaviour from a coroutine started each time the component is
 * enabled. Each pass usually cross-fades to a random idle clip and holds it for 2 to 4.5 seconds.
 * Otherwise, right after an idle, it plays either the attack or the roar clip with its sound and
 * waits for that clip to finish.
 */
using UnityEngine;
using System.Collections;

public class AnimalIdler : MonoBehaviour {

	public string[] idleAnims;
	public string roarAnim;
	public string attackAnim;

	public AudioClip roarSound;
	public AudioClip attackSound;

	void OnEnable(){
		StartCoroutine(IdleAnims());
	}

	IEnumerator IdleAnims(){
		bool lastIdle = false;
		while(true){
			float rnd = Random.Range(0f, 1f);
			if(rnd < 0.8f){
				lastIdle = true;
				GetComponent<Animation>().CrossFade(idleAnims[Random.Range(0, idleAnims.Length)]);
				yield return new WaitForSeconds(Random.Range(2f, 4.5f));
			}
			else if(lastIdle){
				rnd = Random.Range(0f, 1f);
				lastIdle = false;
				if(rnd <= 0.5f){
					GetComponent<Animation>().Play(attackAnim);
					GetComponent<AudioSource>().Stop();
					GetComponent<AudioSource>().clip = attackSound;
					GetComponent<AudioSource>().Play();
					while(GetComponent<Animation>().IsPlaying(attackAnim)) yield return null;
				}
				else{
					GetComponent<Animation>().Play(roarAnim);
					GetComponent<AudioSource>().Stop();
					GetComponent<AudioSource>().clip = roarSound;
					GetComponent<AudioSource>().Play();
					while(GetComponent<Animation>().IsPlaying(roarAnim)) yield return null;
				}
			}
		}
	}
}
