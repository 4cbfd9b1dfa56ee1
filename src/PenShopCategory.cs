/*
 * Category tab that shows its item list and highlight only when it is the selected category;
 * PenShop reads categoryAndOpen to close a tab that is already open.
 */
using UnityEngine;

public class PenShopCategory : MonoBehaviour
{
	public PenShop.PurchaseCategory myCategory;
	public GameObject myItems;
	public GameObject mySelectedHighlight;

	bool categoryActive;

	public bool categoryAndOpen
	{
		get
		{
			return categoryActive && myItems.activeSelf;
		}
	}

	public void SetCategoryActive(PenShop.PurchaseCategory _category)
	{
		categoryActive = _category == myCategory;
		myItems.SetActive(categoryActive);
		mySelectedHighlight.SetActive(categoryActive);
	}
}
