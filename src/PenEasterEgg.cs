/*
 * A tappable prop that plays a looping animation until it is clicked, then a main animation.
 * TriggerNode performs one node's action by index: toggling objects or particles, playing a sound,
 * spawning particles, or playing another animation. Update restarts the loop whenever nothing is
 * playing and resets the node toggles. The static animationPlaying flag is true from a click until
 * the main clip ends. AudioSources added by sound nodes are kept in a list and destroyed on the
 * next click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PenEasterEgg : MonoBehaviour 
{
    #region Public Variables
 
    /// <summary>
    /// Static, so it is shared by every egg, and the last instance to write it wins.
    /// </summary>
    public static bool animationPlaying = false;

    public string anim_Main;
    public string anim_Looping = "GeneralLoop";
	public string easterEggID;
    public PenEasterEggAnimNode[] animationNodes;
	public GameObject easterEggParticles;

    /// <summary>
    /// These are components added to this object, not separate objects, so only the components are
    /// destroyed.
    /// </summary>
    List<AudioSource> soundObjects = new List<AudioSource>();

    #endregion

    #region Private Methods

    void Start()
    {
		// Shown once at Start and hidden on click. Later enables do not show them again.
		easterEggParticles.SetActive(true);
    }

    void OnEnable()
    {
        // Each enable restarts the loop and turns node objects and particles back off.
        GetComponent<Animation>().Play(anim_Looping);
        ResetNodes();
        animationPlaying = false;
    }

    public void OnClick()
    {
        // Play with the default mode stops the looping clip on the same layer.
        GetComponent<Animation>().Play(anim_Main);
		StartCoroutine(AnimationPlaying());
		easterEggParticles.SetActive(false);
    }

    IEnumerator AnimationPlaying()
    {
        animationPlaying = true;

        // These are sounds left from the previous cycle; only the AudioSource components are
        // destroyed.
        while(soundObjects.Count > 0)
        {
            //Cleanup the sound objects
            AudioSource aSource = soundObjects[0];
            soundObjects.Remove(aSource);
            Destroy(aSource);
        }
        soundObjects = new List<AudioSource>();

        // Polling starts only after 0.25 seconds, so the flag stays true at least that long even
        // if anim_Main is short or missing.
        yield return new WaitForSeconds(0.25f);

        while(GetComponent<Animation>().IsPlaying(anim_Main))
            yield return null;

        animationPlaying = false;
    }

    void Update()
    {
        //When looping is over, play it again. This covers audio and particles
        if(!GetComponent<Animation>().isPlaying)
        {
            // The loop restarts only once no clip is playing, so node toggles made during a cycle
            // last until the next cycle begins.
            GetComponent<Animation>().Play(anim_Looping);
            ResetNodes();
        }
    }

    /// <summary>
    /// Animation Node Logic
    /// </summary>
    public void TriggerNode(int _index)
    {
        // The null check does not cover the index: it must still be within the array bounds.
        if(animationNodes[_index] != null)
        {
            PenEasterEggAnimNode node = animationNodes[_index];

            //Object on off
            if(node.nodeType == PenEasterEggAnimNode.NodeType.ObjectOnOff)
            {
                ToggleNodeObjects(node, true);
            }
            //Play Sound
            else if(node.nodeType == PenEasterEggAnimNode.NodeType.PlaySound)
            {
                // Each PlaySound node adds a new AudioSource at volume 0.6, so overlapping sounds
                // play side by side.
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.volume = 0.6f;
                source.playOnAwake = false;
                source.clip = node.sound;
                source.Play();
                soundObjects.Add(source);
            }
            //Spawn Particles
            else if(node.nodeType == PenEasterEggAnimNode.NodeType.SpawnParticles)
            {
                // The copy goes under the template's parent with the same local transform. It is
                // activated explicitly, so the template itself can stay inactive.
                GameObject p = (GameObject)Instantiate(node.particles);
                p.transform.parent = node.particles.transform.parent;
                p.transform.localPosition = node.particles.transform.localPosition;
                p.transform.localRotation = node.particles.transform.localRotation;
                p.transform.localScale = node.particles.transform.localScale;
                p.SetActive(true);
                // Each spawned copy is destroyed after 5 seconds.
                Destroy(p, 5);
            }
            //Toggle Particles
            else if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleParticles)
            {
                // The node's own flag decides whether emission turns on or off.
                ToggleNodeParticles(node, node.toggleParticlesOn);
            }
            //Play a secondary anim
            else if(node.nodeType == PenEasterEggAnimNode.NodeType.PlayAnim)
            {
                node.animObject.GetComponent<Animation>().Play(node.animToPlay);
            }
        }
    }

    /// <summary>
    /// Only ObjectOnOff and ToggleParticles nodes have state to undo; the other node types are
    /// skipped.
    /// </summary>
    void ResetNodes()
    {
        foreach(PenEasterEggAnimNode node in animationNodes)
        {
            //Object on off
            if(node.nodeType == PenEasterEggAnimNode.NodeType.ObjectOnOff)
            {
                ToggleNodeObjects(node, false);
            }
            //Toggle Particles
            else if(node.nodeType == PenEasterEggAnimNode.NodeType.ToggleParticles)
            {
                ToggleNodeParticles(node, false);
            }
        }
    }

    void ToggleNodeObjects(PenEasterEggAnimNode _node, bool _on)
    {
        // With _on true, toggleObjectsOn are activated and toggleObjectsOff are deactivated; with
        // false, both lists are reversed.
        foreach(GameObject g in _node.toggleObjectsOn)
        {
            g.SetActive(_on);
        }
        foreach(GameObject g in _node.toggleObjectsOff)
        {
            g.SetActive(!_on);
        }
    }

    void ToggleNodeParticles(PenEasterEggAnimNode _node, bool _on)
    {
        foreach(ParticleSystem particles in _node.particlesToToggle)
        {
            // This switches emission only, so particles already emitted finish their lifetime.
            particles.enableEmission = _on;
        }
    }

    #endregion
}
