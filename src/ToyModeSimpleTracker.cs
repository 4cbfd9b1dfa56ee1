/*
 * Reacts to tracking changes on a target. On found, it turns on every renderer, collider and
 * canvas beneath it, inactive ones included, and reports itself to the toy scene controller. On
 * lost, it turns them off and reports the loss. Start registers for the callbacks, so nothing is
 * received unless a TrackableBehaviour sits on the same object. The found and lost methods are
 * virtual so subclasses can extend them.
 */
using UnityEngine;
using Vuforia;

public class ToyModeSimpleTracker : MonoBehaviour, ITrackableEventHandler
{
	protected TrackableBehaviour mTrackableBehaviour;

    virtual protected void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // Detected, tracked and extended-tracked all count as found; every other status is treated
        // as lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NOT_FOUND)
        {
            // Going from tracked to not found only adds a log line here; otherwise the result
            // matches the else branch.
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            OnTrackingLost();
        }
        else
        {
            OnTrackingLost();
        }
    }

    virtual protected void OnTrackingFound()
    {
        // Passing true includes components on inactive children.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }

        // Enable canvas':
        foreach (Canvas component in canvasComponents)
        {
            component.enabled = true;
        }
		// ToySceneController.i must already be set by that controller's Awake; a repeated found
		// call is dropped by its list check.
		ToySceneController.i.FoundTracker(this.gameObject);
    }

    virtual protected void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        // Disable canvas':
        foreach (Canvas component in canvasComponents)
        {
            component.enabled = false;
        }
		ToySceneController.i.LostTracker(this.gameObject);
    }

}
