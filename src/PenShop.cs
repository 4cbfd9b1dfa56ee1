/*
 * Runs the pen shop. Categories switch which item lists show, and a PenShopButton calls BuyItem,
 * which charges coins and plays a success or fail sound. PurchaseItem then applies the effect to
 * the active pen or forwards it to the quest controller. The shop area closes after every purchase
 * attempt.
 */
using UnityEngine;

public class PenShop : MonoBehaviour
{
	public PenShopCategory[] categories;
	public GameObject shopArea;
	
	public AudioClip purchaseSuccessSound;
	public AudioClip purchaseFailSound;
	public GameObject carnivoreFood;
	public GameObject herbivoreFood;
	public PenQuestController questController;
	
	public enum PurchaseCategory
	{
		None,
		Food,
		Clean,
		FirstAid,
		Repair,
		Upgrade
	}
	
	public void BuyItem(PenShopButton _purchaseItemStats)
	{
		// Stopping first lets the new clip replace one that is still playing.
		GetComponent<AudioSource>().Stop();
		// RemoveCoins is both the check and the charge; its result picks the success or failure
		// path.
		if (PenPlayerStats.RemoveCoins(_purchaseItemStats.effectiveCost))
		{
			GetComponent<AudioSource>().clip = purchaseSuccessSound;
			CloseShop();
			PenModeGUI.i.UpdateStats();
			PurchaseItem(_purchaseItemStats);
		}
		else
		{
			PenCoinShop.instance.PromptNotEnoughCoinsScreen();
			GetComponent<AudioSource>().clip = purchaseFailSound;
			CloseShop();
		}
		GetComponent<AudioSource>().Play();
	}

	public void PlayFailSound()
	{
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = purchaseFailSound;
		GetComponent<AudioSource>().Play();
	}

	void PurchaseItem(PenShopButton _purchaseItemStats)
	{
		// Dispatches by category; FirstAid and Repair items both go to the quest controller under
		// their product name, and Upgrade items are chosen by product name.
		if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Food)
		{
			PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.LunchTime, 0f);
			PenController.activePen.FeedAnimal(_purchaseItemStats.productGrade);
        }
		else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Clean)
		{
			PenController.activePen.BatheAnimal(_purchaseItemStats.productGrade);
		}
		else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.FirstAid ||
				 _purchaseItemStats.myCategory == PenShop.PurchaseCategory.Repair)
		{
			if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.FirstAid && _purchaseItemStats.productName == "Medicine")
			{
				PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.DoctorKnowsBest, 0f);
			}
			questController.BuyFromShop(_purchaseItemStats.productName);
		}
		else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Upgrade)
		{
			if (_purchaseItemStats.productName == "AddMate")
			{
				PenController.activePen.AddMate();
			}
			else if (_purchaseItemStats.productName == "AddBaby")
			{
				PenController.activePen.AddBaby();
			}
			else if (_purchaseItemStats.productName == "BiggerPen")
			{
				PenController.activePen.UpgradePen();
			}
			else if (_purchaseItemStats.productName == "FundRelease")
			{
				// FundRelease both starts the release on the pen and reports the purchase to the
				// quest controller.
				PenController.activePen.FundRelease();
				questController.BuyFromShop(_purchaseItemStats.productName);
			}
		}
	}

	public void SelectCategory()
	{
		foreach (PenShopCategory _category in categories)
		{
			// UIButton.current is the NGUI button that raised this click, so the category is
			// matched by its GameObject.
			if (UIButton.current.gameObject == _category.gameObject)
			{
				SetCategory(_category.myCategory);
				break;
			}
		}
	}

	public void SetCategory(PurchaseCategory _category, bool _keepOpen=false)
	{
		bool _shopWasClosed = true;
		if (_category == PurchaseCategory.Food)
		{
			// Food shows only the food set that fits the active animal's diet.
			bool _isCarnivore = PenController.activePen.myAnimal.isCarnivore;
			carnivoreFood.SetActive(_isCarnivore);
			herbivoreFood.SetActive(!_isCarnivore);
		}

		foreach (PenShopCategory _c in categories)
		{
			if (_c.myCategory == _category)
			{
				if (_c.categoryAndOpen && !_keepOpen)
				{
					CloseShop();
					_shopWasClosed = false;
					break;
				}
			}
			_c.SetCategoryActive(_category);
		}

		if (_shopWasClosed)
		{
			shopArea.SetActive(true);
		}
	}

	public void CloseShop()
	{
		shopArea.SetActive(false);
		foreach (PenShopCategory _c in categories)
		{
			_c.SetCategoryActive(PurchaseCategory.None);
		}
	}
}
