/*
 * Launches a tappable ball at a goal object in one of two ways: a physics velocity solved for a
 * fixed launch angle, or a scripted arc that moves the transform while the rigidbody is kinematic.
 * Entering the goal's trigger plays cheer and goal sounds. With reset on, the ball is then sent
 * back toward a reset point by the same solver; in scripted mode that return launch comes from the
 * coroutine one second after landing instead.
 */
using UnityEngine;
using System.Collections;

public class EasterEggBall : MonoBehaviour {
	
	public AudioClip touchSound;
	public AudioClip cheerSound;
	public AudioClip goalSound;
	
	public GameObject targetGoal;
	public bool lerpAnimation;
	
	[Range(0f, 90f)]
	public float elevationAngle = 30.0f;
	
	public bool resetPosition = true;
	public Transform resetBallPosition;
	
	public float lerpTrajectoryHeight = 5.0f;
	public float lerpSpeed = 1.0f;

	public void OnClick () {
		PlaySound(touchSound);
		
		if(lerpAnimation){
			StartCoroutine(LerpingPosition());
		}
		else{
			GetComponent<Rigidbody>().velocity = BallisticsVelocity( targetGoal.transform.position, elevationAngle );
		}
		
	}
	
	IEnumerator LerpingPosition(){
		GetComponent<Rigidbody>().isKinematic = true;
		Vector3 startPosition = transform.position;
		Vector3 endPosition = targetGoal.transform.position;
		
		// Flight time in seconds is distance times lerpSpeed, so 4 units at lerpSpeed 1 takes 4
		// seconds, and a larger lerpSpeed makes the flight slower.
		float tweenTime = Vector3.Distance(startPosition, endPosition) * lerpSpeed;
		float totalTweenTime = tweenTime;
		
		Vector3 direction = Vector3.zero;
		
		while(tweenTime > 0.0f) {
			tweenTime -= Time.deltaTime;
			
			Vector3 newPosition = Vector3.Lerp(startPosition, endPosition, 1.0f-(tweenTime/totalTweenTime));
			// Adds a sine arc on top of the straight line: zero at both ends and
			// lerpTrajectoryHeight halfway. The clamp and Lerp's own clamping keep the final
			// overshooting frame exactly on the end point.
			newPosition.y += lerpTrajectoryHeight * Mathf.Sin( Mathf.Clamp01(1.0f-(tweenTime/totalTweenTime) ) * Mathf.PI );
			
			// Old position minus new one, so after the loop this holds the last frame's step
			// pointing back along the path, and that becomes the release velocity.
			direction = transform.position - newPosition;
			
			transform.position = newPosition;
			
			yield return null;
		}
		
		GetComponent<Rigidbody>().isKinematic = false;
		yield return null;
		
		GetComponent<Rigidbody>().velocity = direction;	//gives a natural bouncing curve
		
		yield return new WaitForSeconds(1);
		if(resetPosition){
			GetComponent<Rigidbody>().velocity = BallisticsVelocity( resetBallPosition.position, elevationAngle );
		}
	}
	
	/// <summary>
	/// Flattens the offset to horizontal, tilts it up by the angle and takes speed from the range
	/// formula v = sqrt(d*g/sin 2θ), with d corrected by height difference over tan θ. Example: a
	/// target 10 units away at equal height, 45 degrees and gravity 9.81 give d = 10 and a speed of
	/// about 9.9.
	/// </summary>
	private Vector3 BallisticsVelocity(Vector3 _targetPosition, float _elevationAngle){
		
		Vector3 dir = _targetPosition - transform.position;
		
		float angleInRad = _elevationAngle * Mathf.Deg2Rad;
		
		float hHeight = dir.y;
		dir.y = 0.0f;
		
		float hDistance = dir.magnitude;
		
		dir.y = hDistance * Mathf.Tan( angleInRad );
		hDistance += hHeight/Mathf.Tan(angleInRad);
		
		float vel = Mathf.Sqrt( hDistance * Physics.gravity.magnitude / Mathf.Sin( 2.0f * angleInRad ));
		
		return vel * dir.normalized;
	}
	
	void OnTriggerEnter(Collider _col){
		if(_col == targetGoal.GetComponent<Collider>()){
			if(resetPosition && !lerpAnimation){
				GetComponent<Rigidbody>().velocity = BallisticsVelocity( resetBallPosition.position, elevationAngle );
			}
			PlaySound(cheerSound);
			if(goalSound != null) NGUITools.PlaySound(goalSound);
		}
	}
	
	void PlaySound(AudioClip _clip){
		// Stopping first makes the new clip start from its beginning and cut off whatever was
		// playing.
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = _clip;
		GetComponent<AudioSource>().Play();
	}
}
