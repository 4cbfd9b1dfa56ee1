using UnityEngine;

/// <summary>
/// One step of an easter egg's animation, triggered by index from PenEasterEgg.TriggerNode; only
/// the fields of its nodeType are read.
/// </summary>
[System.Serializable]
public class PenEasterEggAnimNode
{
	public enum NodeType { ObjectOnOff, PlaySound, SpawnParticles, ToggleParticles, PlayAnim }

	public NodeType nodeType;

	//Object on off
	public GameObject[] toggleObjectsOn;
	public GameObject[] toggleObjectsOff;

	//Play Sound
	public AudioClip sound;

	//Spawn Particles (a template: copies are placed where it sits)
	public GameObject particles;

	//Toggle Particles
	public ParticleSystem[] particlesToToggle;
	public bool toggleParticlesOn;

	//Play a secondary anim
	public GameObject animObject;
	public string animToPlay;
}
