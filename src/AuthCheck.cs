/*
 * Gates a locked feature behind either a redeem code checked by a web request or a store purchase
 * made through IAPHandler. Both paths end by setting the "isAuthorizedDevice" PlayerPrefs flag to
 * 1 and destroying this object. OnEnable destroys the object at once when that flag is already set
 * or the app is exempt, and IsLanguageUnlocked lets other code read the same state.
 */
using UnityEngine;
using System.Collections;

public class AuthCheck : MonoBehaviour
{
	public GameObject inputBlock;
	public UIInput codeEntry; 
	public GameObject keyHelp;
	public GameObject keyEntry;

	public static bool IsLanguageUnlocked ()
	{
		// Returns true if the app is exempt or the flag is exactly 1; an unset flag reads as 0.
		return DorviviaAppServices.IsExempt || PlayerPrefs.GetInt ("isAuthorizedDevice", 0) == 1;
	}

	public void OnCodeSubmit ()
	{
		StartCoroutine (CheckCode ()); 
	}

	/// <summary>
	/// Blocks input, then waits frames so the "Checking" label can show before the request is sent;
	/// a network error and a missing or false didRedeem both end as "Invalid".
	/// </summary>
	private IEnumerator CheckCode ()
	{
		inputBlock.SetActive (true);

		yield return null;

		codeEntry.label.text = "Checking";

		string code = codeEntry.value;

		yield return null;

		WWW www = new WWW (DorviviaAppServices.GetRedeemURL ("codes_book_safari", code));
		while (!www.isDone)
		{
			yield return null;
		}

		Debug.Log (www.url);

		bool didRedeem = false; 

		if (!string.IsNullOrEmpty (www.error))
		{
			Debug.Log (www.error);
		}
		else
		{
			Debug.Log (www.text);

			didRedeem = SimpleJSON.JSON.Parse (www.text) ["didRedeem"].AsBool;
		}

		if (!didRedeem)
		{
			codeEntry.label.text = "Invalid"; 
			inputBlock.SetActive (false);
			yield break; 
		}

		PlayerPrefs.SetInt ("isAuthorizedDevice", 1);
		codeEntry.label.text = "Accepted!"; 

		// The short pause lets "Accepted!" be seen before the object is removed.
		yield return new WaitForSeconds (0.25f);

		Destroy (gameObject); 
	}

	private void OnEnable ()
	{
		// Any nonzero value counts as authorized here, while IsLanguageUnlocked needs exactly 1.
		bool isAuthorizedDevice = PlayerPrefs.GetInt ("isAuthorizedDevice") != 0; 

		if (isAuthorizedDevice || DorviviaAppServices.IsExempt)
		{
			Destroy (gameObject);
			return;
		}
	}

	public void PurchaseKey ()
	{
		// Subscribe before starting the purchase so the result, raised later from IAPHandler's
		// alert buttons, reaches this object.
		IAPHandler.OnPurchaseFinished += HandleOnPurchaseFinished;
		IAPHandler.MakePurchase (IAPHandler.LANGUAGE_UNLOCK);
	}

	public void RestoreKey ()
	{
		IAPHandler.OnRestoreFinished += HandleOnPurchaseFinished;
		IAPHandler.RestorePurchase (IAPHandler.LANGUAGE_UNLOCK);
	}

	void HandleOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		Debug.Log (wasSuccessful + " : " + productID);

		// Detach from both events so that only one result is handled, whatever the outcome.
		IAPHandler.OnPurchaseFinished -= HandleOnPurchaseFinished;
		IAPHandler.OnRestoreFinished -= HandleOnPurchaseFinished;

		if (wasSuccessful && productID == IAPHandler.LANGUAGE_UNLOCK)
		{
			PlayerPrefs.SetInt ("isAuthorizedDevice", 1); 
			PlayerPrefs.Save ();
			Destroy (gameObject);
		}
	}
}
