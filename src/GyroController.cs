/*
 * Turns the device's gyroscope attitude into a smoothed local rotation for this object. OnEnable
 * builds the calibration and reference rotations once, from the current attitude and heading.
 * Update then combines cameraBase, the reference rotation and the converted live attitude, and
 * eases the object toward the result.
 */
using UnityEngine;
using System.Collections;

public class GyroController : MonoBehaviour {

	readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
	Quaternion cameraBase = Quaternion.identity;
	Quaternion calibration = Quaternion.identity;
	Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
	Quaternion baseOrientationRotationFix = Quaternion.identity;
	Quaternion referanceRotation = Quaternion.identity;

	protected void OnEnable() 
	{
		Input.gyro.enabled = true;
		AttachGyro();
		
	}
	
	protected void Update() 
	{
		// A factor of 0.35 moves 35% of the remaining angle each frame, which damps sensor jitter;
		// the speed depends on frame rate.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * Quaternion.identity), .35f);
	}
	

	
	private void AttachGyro() 
	{
		ResetBaseOrientation();
		// RecalculateReferenceRotation reads calibration and baseOrientation, so both must be set
		// first.
		UpdateCalibration(true);
		UpdateCameraBaseRotation(true);
		RecalculateReferenceRotation();
	}
	
	private void UpdateCalibration(bool onlyHorizontal) 
	{
		if (onlyHorizontal) {
			// Takes the device's backward vector with z dropped; if nothing is left after the
			// drop, calibration falls back to identity.
			var fw = (Input.gyro.attitude) * (-Vector3.forward);
			fw.z = 0;
			if (fw == Vector3.zero) {
				calibration = Quaternion.identity;
			} else {
				calibration = (Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fw));
			}
		} else {
			calibration = Input.gyro.attitude;
		}
	}
	
	private void UpdateCameraBaseRotation(bool onlyHorizontal) 
	{
		if (onlyHorizontal) {
			// Only the yaw of the current facing is kept, so the gyro starts level but on the
			// current heading.
			var fw = transform.forward;
			fw.y = 0;
			if (fw == Vector3.zero) {
				cameraBase = Quaternion.identity;
			} else {
				cameraBase = (Quaternion.FromToRotation(Vector3.forward, fw));
			}
		} else {
			cameraBase = transform.localRotation;
		}
	}


	private static Quaternion ConvertRotation(Quaternion q)
	{
		// Negating z and w flips the gyroscope attitude's handedness to match Unity's left-handed
		// axes.
		return new Quaternion(q.x, q.y, -q.z, -q.w);	
	}
	
	public GameObject CameraPivot;
	private void ResetBaseOrientation()
	{
		baseOrientationRotationFix = Quaternion.identity;
		baseOrientation = baseOrientationRotationFix * baseIdentity;
	}
	
	IEnumerator ResetOr()
	{
		// Waits until the gyro is on and one frame more, then turns CameraPivot to cancel the
		// current attitude and levels its look direction.
		while(!Input.gyro.enabled)
		{
			yield return null;
		}
		yield return null;
		CameraPivot.transform.localRotation = Quaternion.Inverse(ConvertRotation(referanceRotation * Input.gyro.attitude)) ;
		
		Vector3 lookPoint = CameraPivot.transform.position + CameraPivot.transform.forward;
		lookPoint.y = CameraPivot.transform.position.y;
		CameraPivot.transform.LookAt(lookPoint);
	}
	
	private void ResetOrientation()
	{
		StartCoroutine(ResetOr());
	}
	
	private void RecalculateReferenceRotation()
	{
		referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);	
	}
}
