// Stand-in for Prime31's Android plug-ins. GoogleIAB is a store that answers unpaid, a frame after each
// request as a store would: billing is supported, nothing is owned and every purchase fails. Only a
// test's own call (GoogleIAB.answer) may make a purchase succeed or fail another way.
// EtceteraAndroid saves images to a gallery folder and prints the web view's address.
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string purchaseToken;

		public override string ToString() { return "productId: " + productId + ", purchaseToken: " + purchaseToken; }
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
	}

	public static class GoogleIABManager
	{
		public static event System.Action billingSupportedEvent;
		public static event System.Action<string> billingNotSupportedEvent;
		public static event System.Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event System.Action<string> queryInventoryFailedEvent;
		public static event System.Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event System.Action<GooglePurchase> purchaseSucceededEvent;
		public static event System.Action<string, int> purchaseFailedEvent;
		public static event System.Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event System.Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QuerySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
		internal static void QueryFailed(string e) { queryInventoryFailedEvent?.Invoke(e); }
		internal static void PurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void PurchaseFailed(string e, int id) { purchaseFailedEvent?.Invoke(e, id); }
		internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
		internal static void ConsumeFailed(string e) { consumePurchaseFailedEvent?.Invoke(e); }
	}

	public static class GoogleIAB
	{
		/// <summary>How the store answers. Unpaid always, unless a test's own call sets another answer.</summary>
		public enum StoreAnswer { Unpaid, Cancelled, Paid, QueryFails }

		public static StoreAnswer answer = StoreAnswer.Unpaid;

		public static void init(string publicKey)
		{
			Player.Later(GoogleIABManager.BillingSupported);
		}

		/// <summary>Nothing is owned; each asked product is listed without a price.</summary>
		public static void queryInventory(string[] skus)
		{
			Player.Later(() =>
			{
				if (answer == StoreAnswer.QueryFails)
				{
					GoogleIABManager.QueryFailed("the store could not be reached");
					return;
				}
				List<GoogleSkuInfo> info = new List<GoogleSkuInfo>();
				foreach (string sku in skus) info.Add(new GoogleSkuInfo { productId = sku, price = "-" });
				GoogleIABManager.QuerySucceeded(new List<GooglePurchase>(), info);
			});
		}

		public static void purchaseProduct(string sku)
		{
			Player.Later(() =>
			{
				if (answer == StoreAnswer.Paid) GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku, purchaseToken = "test-" + sku });
				else if (answer == StoreAnswer.Cancelled) GoogleIABManager.PurchaseFailed("User canceled. (response: 1005)", 1005);
				else GoogleIABManager.PurchaseFailed("Purchase failed: nothing is sold here (response: 6)", 6);
			});
		}

		public static void consumeProduct(string sku)
		{
			Player.Later(() =>
			{
				if (answer == StoreAnswer.Paid) GoogleIABManager.ConsumeSucceeded(new GooglePurchase { productId = sku, purchaseToken = "test-" + sku });
				else GoogleIABManager.ConsumeFailed("nothing to consume");
			});
		}
	}

	public static class EtceteraAndroid
	{
		/// <summary>Copies the image into a gallery folder under persistent data.</summary>
		public static bool saveImageToGallery(string pathToPhoto, string title)
		{
			string gallery = Path.Combine(Application.persistentDataPath, "Gallery", title);
			Directory.CreateDirectory(gallery);
			string target = Path.Combine(gallery, Path.GetFileName(pathToPhoto));
			File.Copy(pathToPhoto, target, true);
			Player.Output.WriteLine("[gallery] " + target);
			return true;
		}

		public static void showWebView(string url) { Player.Output.WriteLine("[web view] " + url); }
	}
}
