/*
 * Runs the pen entry menus. The player is asked whether they own the selected creature's card, and
 * each answer leads to scanning, the AR/VR choice, the caretaker choice or a purchase screen,
 * depending on whether PenAnimalStats already has that creature unlocked. Every move goes through
 * ToggleScreen, so only one of its seven screens is shown at a time. Purchase and restore
 * subscribe to IAPHandler events just before sending the request and unsubscribe in their
 * handlers.
 */
using System;
using UnityEngine;


public class EnterPenMenus : MonoBehaviour
{
	public PenModeController penController;
	public PenGameSelectionScreen gameScreen;
	
	public GameObject mainMenu;
	public GameObject DoYouHaveThisCardScreen;
	public GameObject AnimalScanScreen;
	public GameObject CameraPrompt;
	public GameObject UnlockedScanScreen;
	public GameObject ChooseACaretakerScreen;
	public GameObject IAPScreen;
	public GameObject IAPSuccessScreen;
	public GameObject chooseARVRMode;
	public PenMenuEntry[] penEntries;
	
	public UITexture[] cardTextures;
	
	/// <summary>
	/// Each enable restarts at the card question. ActivateCaretakerScreen therefore enables first
	/// and switches screens second; in the other order OnEnable would override its choice.
	/// </summary>
	private void OnEnable()
	{
		ToggleScreen(DoYouHaveThisCardScreen);
	}
	
	public void ActivateCaretakerScreen()
	{
		gameObject.SetActive(true);
		ToggleScreen(ChooseACaretakerScreen);
	}
	
	/// <summary>
	/// Shows the target and hides the other six. Passing mainMenu, CameraPrompt or null hides all
	/// seven.
	/// </summary>
	public void ToggleScreen(GameObject _target)
	{
		DoYouHaveThisCardScreen.SetActive(_target == DoYouHaveThisCardScreen);
		AnimalScanScreen.SetActive(_target == AnimalScanScreen);
		UnlockedScanScreen.SetActive(_target == UnlockedScanScreen);
		ChooseACaretakerScreen.SetActive(_target == ChooseACaretakerScreen);
		IAPScreen.SetActive(_target == IAPScreen);
		IAPSuccessScreen.SetActive(_target == IAPSuccessScreen);
		chooseARVRMode.SetActive(_target == chooseARVRMode);
	}
	
	/// <summary>
	/// Copies the matching entry's card texture onto every card UITexture and shows only that
	/// entry's unlock icon. If no entry matches, the textures stay as they were and all icons are
	/// hidden.
	/// </summary>
	public void SetTargetAnimal(PenModeController.SelectedPenCreature _animal)
	{
		foreach(PenMenuEntry entry in penEntries)
		{
			if(entry.creatureEnum == _animal)
			{
				foreach(UITexture tex in cardTextures)
				{
					tex.mainTexture = entry.cardTexture;
				}
			}
			
			entry.myScanUnlockIcon.SetActive(entry.creatureEnum == _animal);
		}
	}

	/// <summary>
	/// The unlock is recorded even when the scan screen is closed, but the screen only changes
	/// while the player is on the scan screen.
	/// </summary>
	public void TrackingAnimal(PenModeController.SelectedPenCreature _animal)
	{
		PenAnimalStats.SetCreatureUnlocked(_animal);

		if(!AnimalScanScreen.activeSelf) return;

		SetTargetAnimal(_animal);
		ToggleScreen(UnlockedScanScreen);
	}
	
	public void DoYouHaveThisCard_Yes()
	{
		if(PenAnimalStats.CreatureUnlocked(PenModeController.selectedCreature))
		{
            ToggleScreen(chooseARVRMode);
        }
        else
		{
			ToggleScreen(AnimalScanScreen);
			CameraPrompt.SetActive(true);
		}
	}
	
	public void DoYouHaveThisCard_No()
	{
		// Without the card, an unlocked creature goes straight to caretaker choice with VR
		// interaction, and a locked one goes to the purchase screen.
		if(PenAnimalStats.CreatureUnlocked(PenModeController.selectedCreature))
		{
            PenModeController.interactionType = PenModeController.InteractionType.VR;
            ToggleScreen(ChooseACaretakerScreen);
		}
		else
		{
			ToggleScreen(IAPScreen);
		}
	}
	
	public void UnlockFinished()
	{
		if(PenGameSelectionScreen.unlockIntoMinigame != PenGameSelectionScreen.PenSelectedGame.None)
		{
			gameScreen.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
        else
        {
            ToggleScreen(chooseARVRMode);
        }
	}
	
	public void PurchaseAnimals()
	{
		IAPHandler.OnPurchaseFinished += HandleOnPurchaseFinished;
		IAPHandler.MakePurchase("com.telranix.safaribook.penunlock");
	}
	
	void HandleOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		// Unsubscribing first means one purchase request runs this handler once. On failure
		// nothing changes and the purchase screen stays up.
		IAPHandler.OnPurchaseFinished -= HandleOnPurchaseFinished;
		
		if(wasSuccessful)
		{
			PenAnimalStats.SetAllCreaturesUnlocked();
			ToggleScreen(IAPSuccessScreen);
		}
	}
	
	public void RestoreAnimals()
	{
		IAPHandler.OnRestoreFinished += HandleOnRestoreFinished;
		IAPHandler.RestorePurchase("com.telranix.safaribook.penunlock");
	}
	
	void HandleOnRestoreFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnRestoreFinished -= HandleOnRestoreFinished;
		
		if(wasSuccessful)
		{
			PenAnimalStats.SetAllCreaturesUnlocked();
			ToggleScreen(IAPSuccessScreen);
		}
	}
}

[Serializable]
public class PenMenuEntry
{
	public string name;
	public PenModeController.SelectedPenCreature creatureEnum;
	public Texture2D cardTexture;
	public GameObject myScanUnlockIcon;
}
