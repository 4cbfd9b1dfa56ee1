/*
 * Decides whether VR mode is unlocked, either by a saved scan flag or by an in-app purchase, and
 * switches between the unlock prompt, tutorial and unlock-acquired menus. While the mode is
 * locked, Update unlocks it on the first frame that VRTracking reports tracking. That unlock saves
 * the flag and changes the viewer's button layout. The buy and restore paths wait for IAPHandler
 * callbacks. The unlock flags are static, so every instance shares them.
 */
using UnityEngine;

public class VRTrackingAndUnlock : MonoBehaviour
{
	public static bool unlockedByPurchase = false;
	public static bool unlockedByScanning = false;

	public GameObject promptUnlockMenus;
	public GameObject tutorialMenu;
	public GameObject unlockAcquiredMenu;

	public GameObject[] destroyIfUnlocked;

	private GameObject bgCam;

	void OnEnable()
	{
		// Any saved value other than "false" counts as unlocked; with nothing saved, the default
		// keeps the mode locked.
		unlockedByScanning = (PlayerPrefs.GetString("unlockedByScanning", "false") == "false" ? false : true);
		unlockedByPurchase = IAPHandler.IsProductUnlocked("safari_vrmodeunlock");
		tutorialMenu.SetActive(unlockedByScanning || unlockedByPurchase);
		promptUnlockMenus.SetActive(!tutorialMenu.activeSelf);
		unlockAcquiredMenu.SetActive(false);

		if ((unlockedByPurchase || unlockedByScanning))
		{
			foreach (GameObject go in destroyIfUnlocked)
			{
				Destroy(go, 0.25f);
			}
		}
	}

	void Update()
	{
		//hacky way to get rid of bg cam
		if (bgCam == null)
		{
			bgCam = GameObject.Find("TextureBufferCamera");
		}

		// Once the camera clears only depth, this test fails, so the camera is changed and moved
		// 100 units up just once.
		if (bgCam != null && bgCam.GetComponent<Camera>().clearFlags != CameraClearFlags.Depth)
		{
			bgCam.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
			bgCam.transform.position = Vector3.up * 100f;
		}

		// UnlockViaScan sets unlockedByScanning, which keeps this call from running again.
		if (!unlockedByScanning && VRTracking.isTracking)
		{
			UnlockViaScan();
		}
	}

	public void PromptDestoryIfUnlocked()
	{
		// Unlike DestroyPurchaseScreens, this destroys the listed objects without checking for any
		// unlock.
		foreach (GameObject go in destroyIfUnlocked)
		{
			Destroy(go, 1f);
		}
	}

	public void DestroyPurchaseScreens()
	{
		if (IAPHandler.IsProductUnlocked("safari_vrmodeunlock") || unlockedByScanning)
		{
			foreach (GameObject go in destroyIfUnlocked)
			{
				Destroy(go, 1f);
			}
		}
	}

	private void UnlockViaScan()
	{
		unlockedByScanning = true;
		PlayerPrefs.SetString("unlockedByScanning", "true");
		PlayerPrefs.Save();

		promptUnlockMenus.SetActive(false);
		tutorialMenu.SetActive(false);
		unlockAcquiredMenu.SetActive(true);

		//reposition model/scene buttons
		Viewer.i.modelBtnSprite.GetComponent<PositionByScreen>().positionByX = .17f;
		Viewer.i.sceneBtnSprite.GetComponent<PositionByScreen>().positionByX = .3f;
		Viewer.i.modelBtnSprite.GetComponent<ResizeByScreen>().percentWidth = .13f;
		Viewer.i.sceneBtnSprite.GetComponent<ResizeByScreen>().percentWidth = .13f;

		Vector3 newLocalPos = Viewer.i.modelBtnSprite_Vert.transform.localPosition;
		newLocalPos.y = 270f;
		Viewer.i.modelBtnSprite_Vert.transform.localPosition = newLocalPos;

		newLocalPos = Viewer.i.sceneBtnSprite_Vert.transform.localPosition;
		newLocalPos.y = 204.02f;
		Viewer.i.sceneBtnSprite_Vert.transform.localPosition = newLocalPos;

		//show video button
		foreach (GameObject go in Viewer.i.videoBtnSprite)
		{
			go.SetActive(true);
		}
	}

	public void BuyVRMode()
	{
		IAPHandler.OnPurchaseFinished += HandleIAPHandlerOnPurchaseFinished;
		IAPHandler.MakePurchase("safari_vrmodeunlock");
	}

	public void RestorePurchases()
	{
		IAPHandler.OnRestoreFinished += HandleIAPHandlerOnRestoreFinished;
		IAPHandler.RestorePurchase("safari_vrmodeunlock");
	}

	private void HandleIAPHandlerOnRestoreFinished(bool wasSuccessful, string productID)
	{
		// Each handler detaches itself on the first result, successful or not, before it checks
		// the product id.
		IAPHandler.OnRestoreFinished -= HandleIAPHandlerOnRestoreFinished;
	
		if (wasSuccessful && productID == "safari_vrmodeunlock")
		{
			PurchasedVR();
		}
	}

	void HandleIAPHandlerOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleIAPHandlerOnPurchaseFinished;

		if (wasSuccessful && productID == "safari_vrmodeunlock")
		{
			PurchasedVR();
		}
	}
	
	private void PurchasedVR()
	{
		// A purchase only swaps the menus here; the bought state is read back from IAPHandler on
		// the next OnEnable.
		promptUnlockMenus.SetActive(false);
		tutorialMenu.SetActive(false);
		unlockAcquiredMenu.SetActive(true);
	}
}
