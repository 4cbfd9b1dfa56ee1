/*
 * A static overlay that fades a background widget between two alpha values and shows timed
 * notification text using in and out animation clips. The background's collider is on whenever its
 * alpha is above zero, so a visible panel blocks clicks to whatever is beneath it.
 */
using UnityEngine;
using System.Collections;

public class FadeToBlackPanel : MonoBehaviour
{
	public static FadeToBlackPanel i;

	public UIWidget backgroundSprite;
	public UILabel displayMessageLabel;
	Coroutine displaying;

	void Awake()
	{
		i = this;
	}

	public void FadeToBlack(float _fadeFrom, float _fadeTo, float _time, System.Action _finishedFunction)
	{
		StartCoroutine(FadeBackground(_fadeFrom, _fadeTo, _time, _finishedFunction));
	}
	
	IEnumerator FadeBackground(float _fadeFrom, float _fadeTo, float _time, System.Action _finishedFunction)
	{
		backgroundSprite.alpha = _fadeFrom;
		backgroundSprite.GetComponent<Collider>().enabled = (_fadeFrom > 0);
		
		float totalTweenTime = _time;
		
		// Progress is 1 - remaining / total. For example, a 2 s fade with 0.5 s elapsed is a
		// quarter of the way. A _time of zero skips the loop and snaps straight to _fadeTo.
		while (_time > 0f)
		{
			_time -= Time.deltaTime;
			backgroundSprite.alpha = Mathf.Lerp(_fadeFrom, _fadeTo, 1 - (_time / totalTweenTime));
			yield return null;
		}
		
		backgroundSprite.alpha = _fadeTo;
		backgroundSprite.GetComponent<Collider>().enabled = (_fadeTo > 0);
		
		_finishedFunction();
	}

	public float DisplayText(string _message, float _time)
	{
		displayMessageLabel.text = _message;

		displayMessageLabel.GetComponent<Animation>().Stop();
		// Stopping the previous coroutine keeps an earlier message's Out clip from playing over
		// this one.
		if (displaying != null) StopCoroutine(displaying);
		displaying = StartCoroutine(DisplayingText(_time));

		// The return value is the total time on screen: the in clip, plus the hold time, plus the
		// out clip.
		return (
			displayMessageLabel.GetComponent<Animation>()["Caretaker_Notification_In"].length
			+ _time
			+ displayMessageLabel.GetComponent<Animation>()["Caretaker_Notification_Out"].length
			);
	}
	
	IEnumerator DisplayingText(float _time)
	{
		displayMessageLabel.GetComponent<Animation>().Play("Caretaker_Notification_In");

		yield return new WaitForSeconds(_time);

		displayMessageLabel.GetComponent<Animation>().Play("Caretaker_Notification_Out");
	}
}
