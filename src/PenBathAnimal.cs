/*
 * Drives one creature during a bath. Awake records the authored emission rate of the soap particle
 * system and of each of its direct children, then starts them at zero. SetBubblesIntensity scales
 * every recorded rate from those originals. ScrubbingBody and StopScrubbing set which collider is
 * being scrubbed, and Update crossfades to the matching animation each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PenBathAnimal : MonoBehaviour 
{
    #region Public Variables

    public enum ScrubbingPart { Body, Head, None }

    public PenModeController.SelectedPenCreature myCreature;

    public Collider bodyCollider;
    public Collider headCollider;

    public ParticleSystem soapParticles;

    public ScrubbingPart scrubbingPart = ScrubbingPart.None;
    public string scrubbingBodyAnim = "idle_3";
    public string scrubbingHeadAnim = "butting_heads";
    public string scrubbingNothingAnim = "idle_1";

	#endregion

	#region Private Variables

	/// <summary>
	/// Keyed by particle system and holding its original rate, so repeated scaling always starts
	/// from the authored value. Every direct child of soapParticles must carry a ParticleSystem,
	/// because a null or duplicate key makes Add throw.
	/// </summary>
	Dictionary<ParticleSystem, float> particleEmmisionRates;
    Animation animalAnim;

	#endregion


	#region Unity Methods

    void Awake()
    {
        animalAnim = GetComponentInChildren<Animation>();

        particleEmmisionRates = new Dictionary<ParticleSystem, float>();
        particleEmmisionRates.Add(soapParticles, soapParticles.emissionRate);
        foreach(Transform child in soapParticles.transform)
            particleEmmisionRates.Add(child.GetComponent<ParticleSystem>(), child.GetComponent<ParticleSystem>().emissionRate);

        // Must run after the rates are recorded: it zeroes emission and clears any particles
        // already spawned.
        SetBubblesIntensity(0, Vector3.zero, true);
    }

    #endregion

    #region Public Methods

    public bool TouchingAnimal(Collider _col)
    {
        //Check if its my body
        if(_col == bodyCollider || _col == headCollider)
            return true;

        //Not my body
        return false;
    }

    public void SetBubblesIntensity(float _intensity, Vector3 _point, bool _rinsing)
    {
        foreach(KeyValuePair<ParticleSystem, float> emm in particleEmmisionRates)
        {
            // Mathf.Lerp clamps intensity to 0..1. With an authored rate of 40, an intensity of
            // 0.5 gives 20 and an intensity of 2 still gives 40.
            emm.Key.emissionRate = Mathf.Lerp(0, emm.Value, _intensity);
            // Rinsing shortens particle lifetime to 1 second, so bubbles fade out faster than the
            // 5 seconds used while scrubbing.
            emm.Key.startLifetime = _rinsing ? 1f : 5f;          
            // Only an intensity of exactly zero clears live particles, so bubbles vanish at once
            // instead of lingering.
            if(_intensity == 0)
                emm.Key.Clear();
        }
    }

    /// <summary>
    /// The part is reset first, so a hit on any collider other than the two below leaves it at
    /// None.
    /// </summary>
    public void ScrubbingBody(RaycastHit _rInfo)
    {
        //Reset
        scrubbingPart = ScrubbingPart.None;

        //Check if the collider is the body
        if(_rInfo.collider == bodyCollider)
            scrubbingPart = ScrubbingPart.Body;
        //Check if collider is the head
        else if(_rInfo.collider == headCollider)
            scrubbingPart = ScrubbingPart.Head;
    }

    public void StopScrubbing()
    {
        scrubbingPart = ScrubbingPart.None;
    }

    #endregion

    #region Private Methods

    void Update()
    {
        //Animal handling
        if(scrubbingPart == ScrubbingPart.Body)
        {
            // The IsPlaying check keeps the crossfade from restarting every frame while the clip
            // is already running.
            if(!animalAnim.IsPlaying(scrubbingBodyAnim))
                animalAnim.CrossFade(scrubbingBodyAnim);
        }
        else if(scrubbingPart == ScrubbingPart.Head)
        {
            if(!animalAnim.IsPlaying(scrubbingHeadAnim))
                animalAnim.CrossFade(scrubbingHeadAnim);
        }
        else
        {
            if(!animalAnim.IsPlaying(scrubbingNothingAnim))
                animalAnim.CrossFade(scrubbingNothingAnim);
        }
    }

	#endregion
}
