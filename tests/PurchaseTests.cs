/*
 * Checks the language unlock panel against what the store and the redeem service answer. Unlock
 * opens a fresh Landing session on that panel. Each test then sets the store class's answer or the
 * device state through Session.Set before clicking. The PlayerPrefs keys isAuthorizedDevice and
 * savedUnlocks show whether anything was granted, and a restart shows what is read back on start.
 */
using Xunit;

/// <summary>The store answers unpaid; the redeem service refuses. Run in Landing's language unlock panel.</summary>
public class PurchaseTests
{
	static Session Unlock()
	{
		Session s = new Session("Landing");
		// The wait lets Landing finish loading before the options are opened.
		s.Run("wait 3", "click UI/OpenOptions", "click UI/Options/UnlockLanguages");
		return s;
	}

	[Fact]
	public void BuyingFailsAndTheLanguageStaysLocked()
	{
		using (Session s = Unlock())
		{
			s.Run("click UI/LanguageUnlock/Buy");
			// Processing shows at once, and the store's answer arrives within 0.2 s.
			Assert.True(s.IsActive("UI/Store/Menu/Processing"));
			s.Run("wait 0.2");
			Assert.True(s.IsActive("UI/Store/Menu/PurchaseFail"));
			// Closing the failure prints the result as False with the product's id and returns to
			// the panel.
			Assert.Contains("False : com.telranix.safaribook.languageunlock", s.Run("click UI/Store/Menu/PurchaseFail/OK"));
			Assert.False(s.IsActive("UI/Store/Menu"));
			Assert.True(s.IsActive("UI/LanguageUnlock"));
			// The host's send carries only what a kit sends: it can't report a purchase.
			Assert.Contains("send refused", s.Run("send UI/Store ButtonPurchaseGood"));
			// Nothing was granted, so the device flag still reads 0.
			Assert.Equal(0, s.Call("UnityEngine.PlayerPrefs", "GetInt", "isAuthorizedDevice"));
		}
	}

	[Fact]
	public void TheAlertFollowsTheStoresAnswer()
	{
		// Each case holds the store's answer, whether Restore or Buy is clicked, and the alert
		// expected; the alert name doubles as the failure message.
		foreach (var (answer, restore, alert) in new[] { ("Cancelled", false, "PurchaseCancelled"), ("QueryFails", true, "RestoreFailed") })
			using (Session s = Unlock())
			{
				s.Set("Prime31.GoogleIAB", "answer", answer);
				s.Run(restore ? "click UI/LanguageUnlock/Restore" : "click UI/LanguageUnlock/Buy", "wait 0.2");
				Assert.True(s.IsActive("UI/Store/Menu/" + alert), alert);
			}
		using (Session s = Unlock())
		{
			// Offline, the store is not asked: CannotPurchase shows and Processing stays hidden.
			s.Set("UnityEngine.Application", "internetReachability", "NotReachable");
			s.Run("click UI/LanguageUnlock/Buy", "wait 0.2");
			Assert.True(s.IsActive("UI/Store/Menu/CannotPurchase"));
			Assert.False(s.IsActive("UI/Store/Menu/Processing"));
		}
	}

	[Fact]
	public void RestoringFindsNothingOwned()
	{
		using (Session s = Unlock())
		{
			s.Run("click UI/LanguageUnlock/Restore");
			// Restore shows CheckingPurchase until the answer comes; with nothing owned, no
			// restored alert appears and no unlock is saved.
			Assert.True(s.IsActive("UI/Store/Menu/CheckingPurchase"));
			s.Run("wait 0.2");
			Assert.False(s.IsActive("UI/Store/Menu/CheckingPurchase"));
			Assert.False(s.IsActive("UI/Store/Menu/PurchaseRestored"));
			Assert.True(s.IsActive("UI/LanguageUnlock"));
			Assert.Equal("", s.Call("UnityEngine.PlayerPrefs", "GetString", "savedUnlocks"));
		}
	}

	[Fact]
	public void EveryCodeIsRefused()
	{
		// An empty code and a well-formed one are both refused.
		foreach (string code in new[] { "", "BOOK-1234" })
			using (Session s = Unlock())
			{
				((dynamic)s.Component("UI/LanguageUnlock/KeyEntry/Code", "UIInput")).value = code;
				s.Run("click UI/LanguageUnlock/KeyEntry/Submit");
				Assert.Contains("text=\"Checking\"", s.Show("UI/LanguageUnlock/KeyEntry/Code/Label"));
				// The label reads Checking until the service answers about 0.1 s later with
				// didRedeem false; then it reads Invalid and the input block is lifted.
				Assert.Contains("{\"didRedeem\":false}", s.Run("wait 0.1"));
				Assert.Contains("text=\"Invalid\"", s.Show("UI/LanguageUnlock/KeyEntry/Code/Label"));
				Assert.False(s.IsActive("UI/LanguageUnlock/InputBlock"));
				Assert.True(s.IsActive("UI/LanguageUnlock"));
			}
	}

	[Fact]
	public void APaidPurchaseUnlocksAndIsReadBackOnTheNextStart()
	{
		using (Session s = Unlock())
		{
			s.Set("Prime31.GoogleIAB", "answer", "Paid");
			s.Run("click UI/LanguageUnlock/Buy", "wait 0.2", "click UI/Store/Menu/PurchaseSuccessful/OK", "wait 0.1");
			// After the success alert's OK, the device flag is 1 and the panel object has been
			// removed.
			Assert.Equal(1, s.Call("UnityEngine.PlayerPrefs", "GetInt", "isAuthorizedDevice"));
			Assert.Contains("no object at UI/LanguageUnlock", s.Show("UI/LanguageUnlock"));
			using (Session again = s.Restart("Landing"))
			{
				// Restarting Landing logs the unlocked categories it reads back, and IAPHandler
				// reports the product as unlocked.
				Assert.Contains("unlocked categories: \ncom.telranix.safaribook.languageunlock", again.All);
				Assert.Equal(true, again.Call("IAPHandler", "IsProductUnlocked", "com.telranix.safaribook.languageunlock"));
			}
		}
	}
}
