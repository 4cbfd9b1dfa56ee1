/*
 * Plays the given clip on this object's AudioSource, adding one first if the object has none.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
    public void PlayAudioClip(AudioClip clip)
    {
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }

        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }
}
