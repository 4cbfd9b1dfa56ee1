/*
 * Drives one creature through a small state machine. The public calls WalkToPoint, Roar, Attack
 * and StopWalking set currentState, steer the NavMeshAgent and start a crossfade. Update then
 * moves the creature by joystick and returns finished states to Idle, so the idle clip loops. The
 * controller reads currentState to learn when a walk has ended, and it writes Eating directly
 * while feeding. Joystick input takes over from any other state and cancels feeding through
 * toyController.
 */
using UnityEngine;
using UnityEngine.AI;

public class ToyModeActions : MonoBehaviour
{
	public enum ToyState
    {
		Idle,
		Walking,
		Roaring,
		Attacking,
		JoystickWalking,
		Eating
	}
	public ToyState currentState;
	public float moveSpeed = 1;
	public float turnSpeed = 4;
	public AudioClip roarSound;
	public AudioClip attackSound;
	
	public string idleAnimation;
	public string walkAnimation;
	public string attackAnimation;
	public string roarAnimation;
	public string eatAnimation;
	private NavMeshAgent myAgent;
	public bool carnivore;
	public ToyModeController toyController;
	
	public float foodDistance = 3;
	
	
	void OnEnable()
    {
		if (myAgent == null) myAgent = GetComponent<NavMeshAgent>();
		// Each enable snaps the agent onto the parent's position and resets the local rotation to
		// a half-turn about Y.
		myAgent.Warp(transform.parent.position);
		transform.localRotation = Quaternion.Euler(0,180,0);
    }


    public void StopWalking(ToyState _newState = ToyState.Idle)
    {
        currentState = _newState;
        myAgent.Stop();
    }


    public void WalkToPoint(Vector3 _point)
    {
        currentState = ToyState.Walking;

        transform.LookAt(_point, Vector3.up);

        myAgent.SetDestination(_point);
        // A walk resumes an agent that Stop left stopped.
        myAgent.isStopped = false;
        GetComponent<Animation>().CrossFade(walkAnimation);
    }

    public void Roar()
    {
        currentState = ToyState.Roaring;
        myAgent.Stop();
        GetComponent<Animation>().CrossFade(roarAnimation);
        NGUITools.PlaySound(roarSound, 1f);
    }

    public void Attack()
    {
        currentState = ToyState.Attacking;
        myAgent.Stop();
        GetComponent<Animation>().CrossFade(attackAnimation);
        NGUITools.PlaySound(attackSound, 0.6f);
    }

	
	void Update()
	{
		if (Joystick.inUse)
		{
			
			Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
			forward.y = 0;
			forward = forward.normalized;
			// This is forward turned 90 degrees about Y: a forward of (0,0,1) gives a right of
			// (1,0,0), so the stick's x maps to camera-right on the ground plane.
			Vector3 right = new Vector3(forward.z, 0, -forward.x);
			Vector3 joyDirection = Joystick.dPadDirection.x * right + Joystick.dPadDirection.y * forward;
			
			// RotateTowards limits the turn on each frame to turnSpeed radians.
			transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, joyDirection, turnSpeed, turnSpeed));
			
			myAgent.Stop();
			// Move shifts the agent directly, without path-finding; the Stop call first halts any
			// path the agent is still following.
			myAgent.Move(joyDirection * moveSpeed * Time.deltaTime);
			currentState = ToyState.JoystickWalking;
			toyController.StopFeeding();
		}
		else if (currentState == ToyState.JoystickWalking)
		{
			// Releasing the stick ends joystick walking; other states are left as they are.
			currentState = ToyState.Idle;
		}
		
		if (currentState == ToyState.JoystickWalking)
		{
			if (!GetComponent<Animation>().IsPlaying(walkAnimation)) GetComponent<Animation>().CrossFade(walkAnimation);
		}
		else if (currentState == ToyState.Walking)
		{
			// A walk counts as done within 0.25 units of the destination, and FeedAnimalRoutine
			// waits on this change.
			if (Vector3.Distance(transform.position,myAgent.destination) < 0.25f)
			{
				currentState = ToyState.Idle;
			}
		}
		else if (currentState == ToyState.Roaring)
		{
			if (!GetComponent<Animation>().IsPlaying(roarAnimation))
			{
				currentState = ToyState.Idle;
			}
		}
		else if (currentState == ToyState.Attacking)
		{
			if (!GetComponent<Animation>().IsPlaying(attackAnimation))
			{
				currentState = ToyState.Idle;
			}
		}
		else if (currentState == ToyState.Eating)
		{
			// Eating has no end of its own: the clip restarts until the controller changes the
			// state.
			if (!GetComponent<Animation>().IsPlaying(eatAnimation))
			{
				GetComponent<Animation>().CrossFade(eatAnimation);
			}
		}
		
		// This check runs after the branches, so a state set to Idle in this frame starts its idle
		// clip at once.
		if (currentState == ToyState.Idle)
		{
			if (!GetComponent<Animation>().IsPlaying(idleAnimation))
			{
				GetComponent<Animation>().CrossFade(idleAnimation);
			}
		}
	}
}
