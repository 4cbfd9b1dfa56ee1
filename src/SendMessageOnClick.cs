using UnityEngine;

public class SendMessageOnClick : MonoBehaviour 
{
	public GameObject target;
	
	public string messageToSend;

	public bool TriggerOnEscape = false;

	// Update is called once per frame
	void Update () 
	{
		// GetKey is true on every frame the key is held, so the message can be sent repeatedly.
		if (TriggerOnEscape && Input.GetKey(KeyCode.Escape))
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
