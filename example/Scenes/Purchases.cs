// The purchase objects of the scenes that sell something: IAPHandler with its local menu and alerts
// (each alert's OK reports to the handler), and the language unlock panel that AuthCheck guards.
using UnityEngine;

public static class Purchases
{
	/// <summary>IAPHandler under the UI root: UI/Store/Menu/&lt;alert&gt;/OK.</summary>
	public static IAPHandler Store(Transform ui)
	{
		GameObject store = Build.Obj("Store", ui);
		IAPHandler iap = store.Add<IAPHandler>();
		GameObject menu = Build.Obj("Menu", store.transform);
		iap.mLocalMenu = menu;
		Build.Button(menu.transform, "Close", iap, "ButtonOtherBad", 0f, -400f);
		iap.alertProcessing = Alert(menu, "Processing", null, null);
		iap.alertCheckingPurchase = Alert(menu, "CheckingPurchase", null, null);
		iap.alertCannotPurchase = Alert(menu, "CannotPurchase", iap, "ButtonOtherBad");
		iap.alertPurchaseFail = Alert(menu, "PurchaseFail", iap, "ButtonPurchaseBad");
		iap.alertPurchaseCancelled = Alert(menu, "PurchaseCancelled", iap, "ButtonPurchaseBad");
		iap.alertPurchaseSuccessful = Alert(menu, "PurchaseSuccessful", iap, "ButtonPurchaseGood");
		iap.alertPurchaseRestored = Alert(menu, "PurchaseRestored", iap, "ButtonRestoreGood");
		iap.alertRestoreFailed = Alert(menu, "RestoreFailed", iap, "ButtonRestoreBad");
		iap.alertPurchaseNotFound = Alert(menu, "PurchaseNotFound", iap, "ButtonRestoreBad");
		iap.alertStoreListFail = Alert(menu, "StoreListFail", iap, "ButtonOtherBad");
		return iap;
	}

	static GameObject Alert(GameObject menu, string name, IAPHandler iap, string ok)
	{
		GameObject alert = Build.Obj(name, menu.transform);
		Build.Text(alert.transform, "Message", name, 0f, 100f);
		if (ok != null) Build.Button(alert.transform, "OK", iap, ok, 0f, -100f);
		return alert.Off();
	}

	/// <summary>The language unlock panel (AuthCheck): code entry with its label, input block, key help and key entry.</summary>
	public static GameObject LanguageUnlock(Transform parent, string name)
	{
		GameObject panel = Build.Obj(name, parent);
		AuthCheck auth = panel.Add<AuthCheck>();
		Build.Text(panel.transform, "Title", "LanguageLocked", 0f, 300f);
		auth.inputBlock = Build.Obj("InputBlock", panel.transform).Off();
		Build.Box(auth.inputBlock, 1920f, 1080f);
		auth.keyHelp = Build.Obj("KeyHelp", panel.transform, 0f, 150f);
		Build.Text(auth.keyHelp.transform, "Help", "KeyHelp");
		auth.keyEntry = Build.Obj("KeyEntry", panel.transform);
		GameObject code = Build.Obj("Code", auth.keyEntry.transform, 0f, 0f);
		Build.Box(code, 400f, 80f);
		auth.codeEntry = code.Add<UIInput>(i => i.label = Build.Label(code.transform, "Label"));
		Build.Button(auth.keyEntry.transform, "Submit", auth, "OnCodeSubmit", 300f, 0f);
		Build.Button(panel.transform, "Buy", auth, "PurchaseKey", -200f, -200f);
		Build.Button(panel.transform, "Restore", auth, "RestoreKey", 200f, -200f);
		Build.Button(panel.transform, "Close", null, null, 0f, -350f).Add<AuthHideShow>(h => h.hide = new[] { panel });
		return panel;
	}
}
