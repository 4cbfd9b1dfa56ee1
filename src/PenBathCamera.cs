/*
 * Exposes an Inspector-assigned Camera and two public methods whose bodies perform no work.
 */
using UnityEngine;

public class PenBathCamera : MonoBehaviour 
{
    #region Public Variables

    public Camera myCamera;

	#endregion

	#region Public Methods

    public void ResetCamera()
    {
        
    }

    public void ActivateControls(bool _activate)
    {
        
    }

	#endregion
}
