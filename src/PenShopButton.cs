/*
 * Drives one shop item. On enable it fills in the localized name and the creature-scaled cost, and
 * shows a blocker when ButtonBlockCheck reports a reason. On click it checks again, then either
 * shows that reason with the fail sound or passes itself to PenShop.BuyItem.
 */
using UnityEngine;

public class PenShopButton : MonoBehaviour
{
	public PenShop penShop;
	public PenShop.PurchaseCategory myCategory;
	public string productName;
	public float productCost;
	public UILabel nameLabel;
	public UILabel costLabel;
	public int productGrade;
	public GameObject myBlocker;
	public GameObject myBlockerCheck;
	/// <summary>
	/// Set by ButtonBlockCheck only when a baby has already been added; OnEnable then swaps the
	/// blocker for the check marker.
	/// </summary>
	bool overrideSpecialCircumstanceCheck;

	public float effectiveCost
	{
		get
		{
			// Cost grows by 20% of the base for each animal of the selected creature already
			// released; a base of 100 with 2 released gives 100 + 100 × 2 × 0.2 = 140.
			return productCost + productCost * PenPlayerStats.AnimalsReleased(PenModeController.selectedCreature) * 0.2f;
		}
	}

	void OnEnable()
	{
		nameLabel.text = LanguageDictionary.GetText(productName);
		costLabel.text = LanguageDictionary.GetText("Cost") + ": " + effectiveCost;
		string _blockMessage = ButtonBlockCheck();
		myBlocker.SetActive(_blockMessage != string.Empty);
		if (myBlockerCheck != null)
		{
			myBlockerCheck.SetActive(false);
		}

		// For an already added baby, clicks stay blocked, but a check marker shows instead of the
		// blocker overlay.
		if (overrideSpecialCircumstanceCheck)
		{
			overrideSpecialCircumstanceCheck = false;
			myBlocker.SetActive(false);
			myBlockerCheck.SetActive(true);
		}
	}

	/// <summary>
	/// Returns an empty string when the purchase is allowed and a localized error otherwise; with
	/// no active pen nothing is blocked. Each call first clears the override flag.
	/// </summary>
	public string ButtonBlockCheck()
	{
		overrideSpecialCircumstanceCheck = false;
		if (PenController.activePen == null)
		{
			return string.Empty;
		}
		if (myCategory == PenShop.PurchaseCategory.FirstAid)
		{
			if (productName == "Medicine" && !PenQuestController.animalSick)
			{
				return LanguageDictionary.GetText("MedicineError");
			}
			else if (productName == "ShopVet" && !PenQuestController.animalHurt)
			{
				return LanguageDictionary.GetText("ShopVetError");
			}
		}
		else if (myCategory == PenShop.PurchaseCategory.Repair)
		{
			if (productName == "Toy" && !PenQuestController.toyRepair)
			{
				return LanguageDictionary.GetText("RepairToyError");
			}
			else if (productName == "Camera" && !PenQuestController.cameraRepair)
			{
				return LanguageDictionary.GetText("RepairCameraError");
			}
			else if (productName == "Fence" && !PenQuestController.fenceRepair)
			{
				return LanguageDictionary.GetText("RepairFenceError");
			}
		}
		else if (myCategory == PenShop.PurchaseCategory.Upgrade)
		{
			if (productName == "AddMate")
			{
				if (PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType))
				{
					return LanguageDictionary.GetText("AddMateError");
				}
			}
			else if (productName == "AddBaby")
			{
				if (!PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType))
				{
					return LanguageDictionary.GetText("AddBabyMateError");
				}
				else if (PenAnimalStats.BabyAdded(PenController.activePen.myAnimal.creatureType))
				{
					overrideSpecialCircumstanceCheck = true;
					return LanguageDictionary.GetText("AddBabyError");
				}
			}
			else if (productName == "BiggerPen")
			{
				if (PenAnimalStats.LargePenUnlocked(PenController.activePen.myAnimal.creatureType))
				{
					return LanguageDictionary.GetText("UpgradePenError");
				}
			}
			else if (productName == "FundRelease")
			{
				// Release needs full happiness and a mate, the same condition PenStatsBarAll uses
				// for its release blocker.
				if (PenAnimalStats.GetHappinessValue(PenController.activePen.myAnimal.creatureType) < 1f ||
				    !PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType))
				{
					return LanguageDictionary.GetText("ReleaseAnimalError");
				}
			}
		}
		return string.Empty;
	}

	void OnClick()
	{
		// Checked again on click, since quest and pen state can change while the button stays
		// enabled.
		string _blockedMessage = ButtonBlockCheck();
		if (_blockedMessage != string.Empty)
		{
			penShop.PlayFailSound();
			PenCaretakerController.i.SetCenterNotification(_blockedMessage);
			return;
		}
		penShop.BuyItem(this);
	}
}
