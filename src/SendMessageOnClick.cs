using UnityEngine;

public class SendMessageOnClick : MonoBehaviour 
{
	public GameObject target;
	
	public string messageToSend;

	public bool TriggerOnEscape = false;

	// Update is called once per frame
	void Update () 
	{
		// GetKeyDown is true only on the frame the key goes down, so a held key sends once.
		if (TriggerOnEscape && Input.GetKeyDown(KeyCode.Escape))
		{
			OnClick();
		}
	}

	void OnClick()
	{
		if(target)
		{
			// A target with no receiver raises no error.
			target.SendMessage(messageToSend, SendMessageOptions.DontRequireReceiver);			
		}
	}
}
