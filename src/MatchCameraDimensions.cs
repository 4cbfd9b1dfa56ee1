/*
 * Each frame, copies another camera's field of view and projection matrix onto the Camera on this
 * object.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class MatchCameraDimensions : MonoBehaviour
{
    public Camera cameraToMatch;
    void Update()
    {
        GetComponent<Camera>().fieldOfView = cameraToMatch.fieldOfView;
        GetComponent<Camera>().projectionMatrix = cameraToMatch.projectionMatrix;
    }
}
