/*
 * Cross-fades the referenced Animation component into the named clip instead of cutting to it.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour
{
    public Animation an;

    public void Play(string anim)
    {
        an.CrossFade(anim);
    }
}
