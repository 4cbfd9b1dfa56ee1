/*
 * Controls the VR camera rig: drags orbit the pivot, pinches step the zoom, and Update eases the
 * pivot's position and scale toward targets set by FocusTarget, ResetCamera or ResetSnap. Input is
 * ignored and the camera disabled while PenReleaseAnimation.releasingAnimal is set.
 */
using UnityEngine;

public class PenVRController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static PenVRController i;
	public Transform cameraPivot;
    public Camera VRCamera;
	public Transform startPosition;
    Vector3 targetPosition;
    float targetScaleFactor;
    public float zoomSpeed = 1f;
    public float minZoom = -15f;
    public float maxZoom = -30f;
    /// <summary>
    /// Zoom position between minZoom and maxZoom, clamped to 0..1; 0.75 gives a local z of -26.25
    /// with the default limits.
    /// </summary>
    float zoomVal = 0.75f;
    public float rotateSpeed = 1f;
    public float minPivot = 15f;
    public float maxPivot = 55f;
    public float cameraMoveSpeed = 1f;
    public float cameraScaleSpeed = 1f;

    private void Awake()
    {
		i = this;
    }

    /// <summary>
    /// Each enable subscribes the gesture handlers again and resets pitch, zoom, position and scale
    /// to their start values.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnFingerDragMove += HandleOnFingerDragMove;
        FingerGestures.OnPinchMove += HandleOnPinchMove;
        zoomVal = 0.75f;
        cameraPivot.rotation = Quaternion.Euler(15f, 0, 0);
        UpdateZoom();
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
        cameraPivot.position = targetPosition;
        cameraPivot.localScale = Vector3.one;
    }

    void Update()
    {
		VRCamera.enabled = !PenReleaseAnimation.releasingAnimal;

        // Movement stops once the pivot is within 0.1 units, so it may rest just short of the
        // target.
        if (Vector3.Distance(targetPosition, cameraPivot.position) > 0.1f)
        {
            cameraPivot.position = Vector3.MoveTowards(cameraPivot.position, targetPosition, Time.deltaTime * cameraMoveSpeed);
        }

        if (cameraPivot.localScale.x != targetScaleFactor)
        {
            cameraPivot.localScale = Vector3.MoveTowards(cameraPivot.localScale, Vector3.one * targetScaleFactor, Time.deltaTime * cameraScaleSpeed);
        }
    }

    private void OnDisable()
    {
        FingerGestures.OnFingerDragMove -= HandleOnFingerDragMove;
        FingerGestures.OnPinchMove -= HandleOnPinchMove;
    }

    void HandleOnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
		if (PenReleaseAnimation.releasingAnimal)
		{
			return;
		}
		
		if (Joystick.inUse)
		{
			return;
		}

        Vector3 cameraRotationEulers = cameraPivot.rotation.eulerAngles;
        // Drag deltas are divided by screen width so rotation does not depend on resolution, and
        // 57.29578 converts radians to degrees; pitch is then clamped to minPivot..maxPivot.
        cameraRotationEulers += new Vector3(-delta.y / Screen.width, delta.x / Screen.width, 0) * 2 * Time.deltaTime * 57.29578f * rotateSpeed;

        cameraRotationEulers.x = Mathf.Clamp(cameraRotationEulers.x, minPivot, maxPivot);
        cameraPivot.rotation = Quaternion.Euler(cameraRotationEulers);
    }

    void HandleOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
		if (PenReleaseAnimation.releasingAnimal)
		{
			return;
		}

		// A negative delta raises zoomVal toward maxZoom and any other value lowers it. With
		// zoomSpeed 0.1, 0.75 drops to 0.65, a local z of -24.75; the default speed of 1 jumps
		// straight to one end.
		float _zoomVal = (delta < 0 ? 1 : -1) * zoomSpeed;

        zoomVal = Mathf.Clamp01(zoomVal + _zoomVal);

        UpdateZoom();
    }

    private void UpdateZoom()
    {
        VRCamera.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, minZoom), new Vector3(0, 0, maxZoom), zoomVal);
    }

    public void FocusTarget(Vector3 _position, float _zoomFactor)
    {
        targetPosition = _position;
        targetScaleFactor = _zoomFactor;
    }

    public void ResetCamera()
    {
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
    }

    public void ResetSnap()
    {
        // Unlike ResetCamera, this makes the position jump at once, while the scale still eases
        // back to 1.
        cameraPivot.position = startPosition.position;
        targetPosition = startPosition.position;
        targetScaleFactor = 1;
    }
}
