/*
 * Keeps a single language picker alive across scenes; any later copy destroys itself. Two
 * two-finger taps within 2 seconds open the picker. Each scene load closes it and, a frame later,
 * moves it onto the UI camera's position and rotation.
 */
using UnityEngine;
using System.Collections;

public class LanguageShortcut : MonoBehaviour
{
   public static LanguageShortcut instance;
   
   public GameObject toggle;
   
   private void Awake()
   {
	  if(instance != null)
	  {
		 Destroy(gameObject);
		 return;
	  }
	  instance = this;
	  Close();
      DontDestroyOnLoad(gameObject);
}

	private void Start () {
		FingerGestures.OnTwoFingerTap += HandleOnTwoFingerTap;
	}
	
	private float lastDoubleTapTime;
	
	void HandleOnTwoFingerTap (Vector2 fingerPos)
	{
		if (Time.time - lastDoubleTapTime < 2) //2 seconds to double tap
		{
			//show the languages
			toggle.SetActive(true);
		}
		lastDoubleTapTime = Time.time;
	}
	
	
	
	private void OnLevelWasLoaded()
	{
		Close();
		StartCoroutine(WaitAFrame());
	}
	
	IEnumerator WaitAFrame()
	{
		yield return null;
		transform.localPosition = UICamera.mainCamera.transform.position;
		transform.localRotation = UICamera.mainCamera.transform.rotation;
	}
	
   public void SelectLanguage()
   {
      // The button's name without "BTN_" is the language, so BTN_German selects German.
      LanguageDictionary.UpdateLanguage(UIButton.current.name.Replace("BTN_", string.Empty));
      Close();
   }

   public void Close()
   {
      toggle.SetActive(false);
   }
}
