/*
 * Bridges the Prime31 Google in-app billing plugin to the game. The static MakePurchase and
 * RestorePurchase go through the single _instance set in Awake: they show the local menu, store
 * the working product ID and start a coroutine, or in an editor just show the success alert.
 * Plugin events then drive the flow. Billing support triggers an inventory query, and a successful
 * query records prices and owned items and continues any pending purchase. Purchases unlock
 * products; coin packs are consumed instead. Unlocks are saved in PlayerPrefs as a comma-separated
 * list. Results reach the static events only when the player presses one of the alert buttons.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class IAPHandler : MonoBehaviour
{
	static public string[] productIDs
	{
		get
		{
			return productIDS;
		}
	}

	/// <summary>
	/// Holds the purchase token from the most recent purchase-succeeded event, or null before one
	/// arrives.
	/// </summary>
	static public string lastPurchaseOrderID
	{
		get
		{
			return _lastPurchaseOrderID;
		}
	}

	public const string VRMODE_UNLOCK = "safari_vrmodeunlock";
	public const string LANGUAGE_UNLOCK = "com.telranix.safaribook.languageunlock";

	public const string PENANIMAL_UNLOCK = "com.telranix.safaribook.penunlock";
	public const string COINS_SMALL = "com.telranix.safaribook.coinpacksmall";
	/// <summary>
	/// Rebuilt in Awake from the saved list; while it is null, IsProductUnlocked reports every
	/// product as locked.
	/// </summary>
	static public List<string> unlockedProducts;

	/// <summary>
	/// The product IDs sent with every inventory query.
	/// </summary>
	private static string[] productIDS = new string[] {
		VRMODE_UNLOCK,
		PENANIMAL_UNLOCK,
		COINS_SMALL
	};

	public delegate void PurchaseFinished (bool wasSuccessful, string productID);

	/// <summary>
	/// The events are static, so subscribers stay attached across scenes until they remove
	/// themselves or ButtonOtherBad clears the events.
	/// </summary>
	public static event PurchaseFinished OnPurchaseFinished = null;

	public delegate void RestoreFinished (bool wasSuccessful, string productID);

	public static event RestoreFinished OnRestoreFinished = null;

	public delegate void GetProducts (Dictionary<string, string> ownedProducts);

	public static event GetProducts OnGetProducts = null;

	/// <summary>
	/// The overlay shown during any request; the alert objects are toggled inside it and hidden
	/// together by HideAlertMenus.
	/// </summary>
	public GameObject mLocalMenu;
	public GameObject alertProcessing;
	public GameObject alertCheckingPurchase;
	public GameObject alertCannotPurchase;
	public GameObject alertPurchaseFail;
	public GameObject alertPurchaseCancelled;
	public GameObject alertPurchaseSuccessful;
	public GameObject alertPurchaseRestored;
	public GameObject alertRestoreFailed;
	public GameObject alertPurchaseNotFound;
	public GameObject alertStoreListFail;

	/// <summary>
	/// Maps product ID to purchase token, filled from inventory queries and from successful
	/// purchases.
	/// </summary>
	private static Dictionary<string, string> _ownedProducts = null;

	public static Dictionary<string, string> ownedProducts
	{
		get { return _ownedProducts; }
	}



	public static bool isGetProductsFinished
	{
		get { return _isGetProductsFinished; }
	}

	/// <summary>
	/// The static methods use this reference directly, so an IAPHandler must have run Awake first;
	/// the last one to wake replaces any earlier one.
	/// </summary>
	public static IAPHandler _instance = null;


	public static bool IsProductUnlocked (string productID)
	{
		if (unlockedProducts == null)
		{
			return false; 
		}

		return unlockedProducts.Contains (productID); 
	}

	/// <summary>
	/// Becomes true only when the plugin reports billing support and is never reset.
	/// </summary>
	private bool canMakeRequests = false;

	private string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	/// <summary>
	/// Stays null until an inventory query succeeds. GetFormattedPrice returns null both before
	/// that and for IDs the store did not list.
	/// </summary>
	private static Dictionary<string, string> priceByProductID = null;
	public static string GetFormattedPrice (string productID)
	{
		if (priceByProductID == null)
		{
			return null; 
		}

		if (priceByProductID.ContainsKey (productID))
		{
			return priceByProductID [productID]; 
		}

		return null;
	}

	/// <summary>
	/// Coin packs are consumable and never stored. Repeated IDs are ignored. Otherwise the whole
	/// list is rewritten with a trailing comma, so [a, b] is saved as "a,b,".
	/// </summary>
	public void UnlockProduct (string productID)
	{
		if (productID == COINS_SMALL)
		{
			return;
		}

		if (unlockedProducts == null)
		{
			unlockedProducts = new List<string> ();
		}

		if (unlockedProducts.Contains (productID))
		{
			return;
		}

		unlockedProducts.Add (productID);

		StringBuilder container = new StringBuilder ();
		foreach (string unlockedProduct in unlockedProducts)
		{
			container.Append (unlockedProduct);
			container.Append (",");
		}

		PlayerPrefs.SetString ("savedUnlocks", container.ToString ()); 
	}

	private void Awake ()
	{
		_instance = this;
		mLocalMenu.SetActive (false);

		// INITALISING VARIABLES
		_ownedProducts = new Dictionary<string, string> ();

		string savedUnlock = PlayerPrefs.GetString ("savedUnlocks", string.Empty);
		// Splitting "a,b," gives "a", "b" and an empty string, and the RemoveAll below drops the
		// empty string; an empty pref gives an empty list.
		string[] splitUnlock = savedUnlock.Split (new char[] { ',' });

		unlockedProducts = new List<string> ();
		unlockedProducts.AddRange (splitUnlock);
		unlockedProducts.RemoveAll (obj => obj.Length == 0);

		StringBuilder container = new StringBuilder ("unlocked categories: ");

		if (unlockedProducts.Count > 0)
		{
			foreach (string productID in unlockedProducts)
			{
				container.Append ("\n");
				container.Append (productID);
			}
		}

		Debug.Log (container.ToString ()); 
	}

	void OnDisable ()
	{
		if (mLocalMenu.activeSelf)
		{
			mLocalMenu.SetActive (false);
		}
		// Hides every alert so the handler starts clean when it is enabled again.
		HideAlertMenus ();
	}

	void OnDestroy ()
	{
		// The plugin events are static, so they are detached here to stop callbacks into a
		// destroyed handler.
		RemoveListeners ();
	}

	void HideAlertMenus ()
	{
		if (alertProcessing.activeSelf)
		{
			alertProcessing.SetActive (false);
		}
		if (alertCheckingPurchase.activeSelf)
		{
			alertCheckingPurchase.SetActive (false);
		}
		if (alertPurchaseFail.activeSelf)
		{
			alertPurchaseFail.SetActive (false);
		}
		if (alertPurchaseCancelled.activeSelf)
		{
			alertPurchaseCancelled.SetActive (false);
		}
		if (alertPurchaseSuccessful.activeSelf)
		{
			alertPurchaseSuccessful.SetActive (false);
		}
		if (alertPurchaseRestored.activeSelf)
		{
			alertPurchaseRestored.SetActive (false);
		}
		if (alertRestoreFailed.activeSelf)
		{
			alertRestoreFailed.SetActive (false);
		}
		if (alertPurchaseNotFound.activeSelf)
		{
			alertPurchaseNotFound.SetActive (false);
		}
		if (alertCannotPurchase.activeSelf)
		{
			alertCannotPurchase.SetActive (false);
		}
		if (alertStoreListFail.activeSelf)
		{
			alertStoreListFail.SetActive (false);
		}
	}

	public static void MakePurchase (string productID)
	{
		_instance.HideAlertMenus ();
		_instance.mLocalMenu.SetActive (true);

		// Stored before the platform check so the editor path still reports the right ID when a
		// button is pressed.
		_instance.workingPurchaseID = productID;

		// Editors have no store, so the success alert is shown directly and the button flow can be
		// tested.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			_instance.alertPurchaseSuccessful.SetActive (true);
			return;
		}

		_instance.StartCoroutine (_instance.MakePurchaseCo (productID));
	}

	public static void RestorePurchase (string productID)
	{
		_instance.HideAlertMenus ();
		_instance.mLocalMenu.SetActive (true);

		_instance.workingPurchaseID = productID;

		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			_instance.alertPurchaseSuccessful.SetActive (true);
			return;
		}

		// Tells the inventory-success handler not to start a purchase for the working ID.
		isRestoringPurchase = true;

		_instance.StartCoroutine (_instance.RestorePurchaseCo (productID));
	}

	/// <summary>
	/// Raises both events with the working ID before clearing it, so restore listeners are also
	/// told of a good purchase.
	/// </summary>
	public void ButtonPurchaseGood ()
	{
		if (OnPurchaseFinished != null)
		{
			OnPurchaseFinished (true, workingPurchaseID);
		}

		if (OnRestoreFinished != null)
		{
			OnRestoreFinished (true, workingPurchaseID);
		}

		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive (false);
		HideAlertMenus ();
	}

	public void ButtonPurchaseBad ()
	{
		if (OnPurchaseFinished != null)
		{
			OnPurchaseFinished (false, workingPurchaseID);
		}

		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive (false);
		HideAlertMenus ();
	}

	/// <summary>
	/// Ends restore mode so a later inventory query may continue a purchase again.
	/// </summary>
	public void ButtonRestoreGood ()
	{
		if (OnRestoreFinished != null)
		{
			OnRestoreFinished (true, workingPurchaseID);
		}

		isRestoringPurchase = false;
		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive (false);
		HideAlertMenus ();
	}

	public void ButtonRestoreBad ()
	{
		if (OnRestoreFinished != null)
		{
			OnRestoreFinished (false, workingPurchaseID);
		}

		isRestoringPurchase = false;
		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive (false);
		HideAlertMenus ();
	}

	/// <summary>
	/// Drops every subscriber without notifying them.
	/// </summary>
	public void ButtonOtherBad ()
	{
		OnPurchaseFinished = null;
		OnRestoreFinished = null;

		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive (false);
		HideAlertMenus ();
	}

	#region RUNTIME

	void Start ()
	{
		// Listeners are attached before init so that the billing-support result is caught.
		SetupListeners ();

		Prime31.GoogleIAB.init (key);
	}

	#endregion

	#region FUNCTION

	private string workingPurchaseID = string.Empty;

	static private bool isRestoringPurchase = false;

	static string _lastPurchaseOrderID = null;

	private static bool _isGetProductsFinished = false;

	#endregion

	#region EVENTS

	#region IAP

	void HandleGoogleIABManager_billingSupportedEvent ()
	{
		alertProcessing.SetActive (false); 
		alertCheckingPurchase.SetActive (true); 
		canMakeRequests = true;

		// Querying the inventory here lets a purchase that waited on billing support carry on from
		// the query-success handler.
		Prime31.GoogleIAB.queryInventory (productIDS);
	}

	void HandleGoogleIABManager_billingNotSupportedEvent (string response)
	{
		alertCheckingPurchase.SetActive (false); 
		alertCannotPurchase.SetActive (true); 

		Debug.Log ("IAB not supported - " + response);
	}

	void HandleGoogleIABManager_queryInventorySucceededEvent (List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skus)
	{
		alertCheckingPurchase.SetActive (false);

		Debug.Log ("Query Succeed");

		// A new price table is built on every successful query; a SKU ID listed twice in one
		// result makes Add throw.
		priceByProductID = new Dictionary<string, string> ();

		foreach (Prime31.GoogleSkuInfo sku in skus)
		{
			priceByProductID.Add (sku.productId, sku.price);
		}

		for (int i = 0; i < purchases.Count; i++)
		{
			Prime31.GooglePurchase purchase = purchases [i]; 
			// The indexer overwrites, so a product seen in several queries keeps its latest token.
			_ownedProducts [purchase.productId] = purchase.purchaseToken;

			Debug.Log ("PURCHASE STATUS:\n" + purchase);
		}

		_isGetProductsFinished = true;

		if (OnGetProducts != null)
		{
			OnGetProducts (_ownedProducts);
		}

		// Continues the pending purchase. For example, MakePurchase before billing support calls
		// init, then billing support triggers a query, and this branch buys the working ID.
		if (workingPurchaseID != string.Empty)
		{
			if (!isRestoringPurchase)
			{
				Prime31.GoogleIAB.purchaseProduct (workingPurchaseID);
			}
		}
	}

	void HandleGoogleIABManager_queryInventoryFailedEvent (string error)
	{
		Debug.Log ("Query Error:\n" + error);

		alertCheckingPurchase.SetActive (false); 
		alertRestoreFailed.SetActive (true);
	}

	void HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent (string purchaseData, string signature)
	{
		Debug.Log ("Purchase Data: " + purchaseData + "\nSignature: " + signature);
	}

	void HandleGoogleIABManager_purchaseSucceededEvent (Prime31.GooglePurchase purchase)
	{
		// Every successful purchase sets the token, and the log line below runs for every product.
		_lastPurchaseOrderID = purchase.purchaseToken;

		switch (purchase.productId)
		{
		case COINS_SMALL:
			// Coin packs are consumed, and the consume-success handler shows the success alert.
			Prime31.GoogleIAB.consumeProduct (purchase.productId);
			break;
		default:
			alertProcessing.SetActive (false);
			alertPurchaseSuccessful.SetActive (true);
			// Add throws if the ID is already owned, for example when an earlier query listed it,
			// so UnlockProduct below would not run.
			_ownedProducts.Add (purchase.productId, purchase.purchaseToken);
			UnlockProduct (purchase.productId);
			break;
		}

		Debug.Log ("Coin Purchase here"); 
	}

	void HandleGoogleIABManager_purchaseFailedEvent (string error, int errorID)
	{
		alertProcessing.SetActive (false);

		// The outcome is chosen by substrings of the error text; any text that does not match
		// shows the generic failure alert.
		if (error.Contains ("1005"))
		{
			alertPurchaseCancelled.SetActive (true); 
			Debug.Log ("Purchase Fail Error 1005?:\n" + error);
		}
		else if (error.Contains ("response: 7"))
		{
			if (workingPurchaseID != string.Empty)
			{	
				alertProcessing.SetActive (true);

				// Consumes the working product so the consume-success handler unlocks it and shows
				// success.
				Prime31.GoogleIAB.consumeProduct (workingPurchaseID);
			}

			Debug.Log ("Forcing Success: Purchase Exists:\n" + error);
		}
		else
		{
			Debug.Log ("Purchase Fail Error:\n" + error);

			alertPurchaseFail.SetActive (true);
		}
	}

	void HandleGoogleIABManager_consumePurchaseSucceededEvent (Prime31.GooglePurchase purchase)
	{
		// UnlockProduct ignores coin packs, so a consumed coin pack only shows the success alert
		// here.
		UnlockProduct (purchase.productId);

		alertProcessing.SetActive (false);
		alertPurchaseSuccessful.SetActive (true);
	}

	void HandleGoogleIABManager_consumePurchaseFailedEvent (string error)
	{
		alertProcessing.SetActive (false);
		alertPurchaseFail.SetActive (true);
	}

	#endregion

	#region EVENT-LISTENER

	/// <summary>
	/// Each call adds one more subscription, so calls must be paired with RemoveListeners to avoid
	/// duplicate callbacks.
	/// </summary>
	private void SetupListeners ()
	{
		Prime31.GoogleIABManager.billingSupportedEvent += HandleGoogleIABManager_billingSupportedEvent;
		Prime31.GoogleIABManager.billingNotSupportedEvent += HandleGoogleIABManager_billingNotSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent += HandleGoogleIABManager_queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent += HandleGoogleIABManager_queryInventoryFailedEvent;
		Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent += HandleGoogleIABManager_purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent += HandleGoogleIABManager_purchaseFailedEvent;
		Prime31.GoogleIABManager.consumePurchaseSucceededEvent += HandleGoogleIABManager_consumePurchaseSucceededEvent;
		Prime31.GoogleIABManager.consumePurchaseFailedEvent += HandleGoogleIABManager_consumePurchaseFailedEvent;
	}

	private void RemoveListeners ()
	{
		Prime31.GoogleIABManager.billingSupportedEvent -= HandleGoogleIABManager_billingSupportedEvent;
		Prime31.GoogleIABManager.billingNotSupportedEvent -= HandleGoogleIABManager_billingNotSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent -= HandleGoogleIABManager_queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent -= HandleGoogleIABManager_queryInventoryFailedEvent;
		Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent -= HandleGoogleIABManager_purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent -= HandleGoogleIABManager_purchaseFailedEvent;
		Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= HandleGoogleIABManager_consumePurchaseSucceededEvent;
		Prime31.GoogleIABManager.consumePurchaseFailedEvent -= HandleGoogleIABManager_consumePurchaseFailedEvent;
	}

	#endregion

	#endregion
	#region COROUTINES

	IEnumerator MakePurchaseCo (string productID)
	{
		workingPurchaseID = productID; 

		// Waiting one frame lets the alert changes made by the caller take effect first.
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			alertCannotPurchase.SetActive (true);
			yield break;
		}

		if (!canMakeRequests)
		{
			alertProcessing.SetActive (true);

			yield return null;

			// Re-initializes and stops here; the purchase resumes through billing support and the
			// inventory query, using the stored working ID.
			Prime31.GoogleIAB.init (key);
			yield break;
		}

		alertProcessing.SetActive (true);

		yield return null;

		Prime31.GoogleIAB.purchaseProduct (productID);
	}

	IEnumerator RestorePurchaseCo (string productID)
	{
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			alertCannotPurchase.SetActive (true);
			yield break;
		}

		if (!canMakeRequests)
		{
			alertProcessing.SetActive (true);

			yield return null;

			Prime31.GoogleIAB.init (key);
			yield break;
		}

		alertCheckingPurchase.SetActive (true);

		yield return null;

		// Results arrive through the query-success handler, which updates ownedProducts and raises
		// OnGetProducts but buys nothing while restoring.
		Prime31.GoogleIAB.queryInventory (productIDS);
	}

	#endregion
}
