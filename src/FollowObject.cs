/*
 * Each frame, copies the target's world position, and its rotation when followRotation is set,
 * onto this object.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {

    public Transform target;

    public bool followRotation = true;

    void Update()
    {
        transform.position = target.position;
        if(followRotation) transform.rotation = target.rotation;
    }
}
