/*
 * Moves a creature's parent around a box set by the viewer's two corner markers, following the
 * joystick direction. It scales the creature and its speed by height, so it is larger and faster
 * near the bottom. It also turns the creature toward the stick and switches between the move and
 * idle clips. ActivateJoystickCreature must supply the viewer before Update runs.
 */
using UnityEngine;

public class ViewerJoystickCreature : MonoBehaviour 
{
	private Animation creatureAnim;
	private Viewer viewer;
	
	public string moveAnim = "Move_01";
	public string idleAnim = "Idle";

	public float minScale = 0.25f;
	public float maxScale = 1f;

	public float minSpeed = 1f;
	public float maxSpeed = 5f;

	private Quaternion dir_right = Quaternion.Euler(0, 75, 0);
	private Quaternion dir_left = Quaternion.Euler(0, -75, 0);
	private Quaternion dir_down = Quaternion.Euler(45, 180, 0);
	private Quaternion dir_up = Quaternion.Euler(-30, 0, 0);

	void Awake () 
	{
		creatureAnim = transform.GetChild(0).GetComponent<Animation>();
	}

	public void ActivateJoystickCreature(Viewer _viewer)
	{
		viewer = _viewer;
	}

	void Update () 
	{
		float limDist = viewer.joystickCreatureTopRight.localPosition.y;
		float parDist = transform.parent.localPosition.y;
		// Both branches equal limDist plus parDist. With limDist 200 and a parent y of 100,
		// percent is 300 / 400 = 0.75, which gives a scale of Lerp(0.25, 1, 0.25) = 0.4375 and a
		// speed of Lerp(1, 5, 0.0625) = 1.25.
		float totalDist = parDist > 0 ? limDist + parDist : limDist - Mathf.Abs(parDist);
		float percent = totalDist / (limDist * 2);

		transform.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, 1-percent);

		Vector3 newPos = transform.parent.localPosition;
		float spd = Mathf.Lerp(minSpeed, maxSpeed, Mathf.Pow(1-percent, 2));

		newPos.y += Joystick.dPadDirection.y * spd;
		newPos.x += Joystick.dPadDirection.x * spd;

		//x
		newPos.x = Mathf.Clamp(newPos.x, viewer.joystickCreatureBottomLeft.localPosition.x, viewer.joystickCreatureTopRight.localPosition.x);

		//y
		newPos.y = Mathf.Clamp(newPos.y, viewer.joystickCreatureBottomLeft.localPosition.y, viewer.joystickCreatureTopRight.localPosition.y);
		
		transform.parent.localPosition = newPos;

		if (Joystick.inUse){ UpdateRotation();}

		string anim = Joystick.inUse ? moveAnim : idleAnim;

		if (!creatureAnim.IsPlaying(anim))
		{
			creatureAnim.CrossFade(anim);
		}
	}

	private void UpdateRotation()
	{
		Quaternion newRot = dir_right;
		// Directions in the upper half blend from dir_up toward the side by angleToUp / 90, and
		// directions in the lower half blend from dir_down by (180 - angleToUp) / 90. Straight up
		// gives dir_up, and sideways gives dir_right or dir_left.
		float angleToUp = Vector2.Angle(Vector2.up, Joystick.dPadDirection);
		float angleToRight = Vector2.Angle(Vector2.right, Joystick.dPadDirection);

		if (angleToUp < 90f)
		{
			if (angleToRight < 90f)
			{
				newRot = Quaternion.Slerp(dir_up, dir_right, angleToUp / 90f);
			}
			else
			{
				newRot = Quaternion.Slerp(dir_up, dir_left, angleToUp / 90f);
			}
		}
		else
		{
			if (angleToRight < 90f)
			{
				newRot = Quaternion.Slerp(dir_down, dir_right, (180f - angleToUp) / 90f);
			}
			else
			{
				newRot = Quaternion.Slerp(dir_down, dir_left, (180f - angleToUp) / 90f);
			}
		}

		// The parent turns 20% of the remaining way each frame, so it eases toward the target
		// instead of snapping.
		transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, newRot, .2f);
	}
}
