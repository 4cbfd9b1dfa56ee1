/*
 * Controls the coin shop popup. ToggleScreens shows at most one of three screens. Passing the shop
 * object itself matches none of them, which hides all three. Buying subscribes once to the
 * purchase result. On success it adds 1000 coins and shows the success screen with a closed chest,
 * and it clears PenModeGUI.updateValues until OpenChest sets it back.
 */
using UnityEngine;

public class PenCoinShop : MonoBehaviour 
{
    #region Public Variables

    public static PenCoinShop instance;

    public GameObject NotEnoughCoinsScreen;
    public GameObject BuyCoinsScreen;
    public GameObject SuccessScreen;

    public GameObject SuccessButton_OpenChest;
    public GameObject SuccessButton_Ok;

    public UILabel priceLabel;
    public Animation chestAnim;
    public ParticleSystem particlesChestOpen;
    public ParticleSystem particlesChestClosed;

	#endregion

    #region Private Methods

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // The shop's own object matches none of the three screens, so enabling starts with all of
        // them hidden.
        ToggleScreens(gameObject);
    }

    void ToggleScreens(GameObject _targetScreen)
    {
        NotEnoughCoinsScreen.SetActive(NotEnoughCoinsScreen == _targetScreen);
        BuyCoinsScreen.SetActive(BuyCoinsScreen == _targetScreen);
        SuccessScreen.SetActive(SuccessScreen == _targetScreen);
    }

    public void PromptNotEnoughCoinsScreen()
    {
        ToggleScreens(NotEnoughCoinsScreen);
    }

    public void PromptBuyCoinsScreen()
    {
        priceLabel.text = IAPHandler.GetFormattedPrice("com.telranix.safaribook.coinpacksmall");
        ToggleScreens(BuyCoinsScreen);
    }

    public void BuyCoins()
    {
        // The handler is subscribed before the purchase so the result cannot be missed. It removes
        // itself, so each BuyCoins call is handled once.
        IAPHandler.OnPurchaseFinished += HandleOnPurchaseFinished;
        IAPHandler.MakePurchase("com.telranix.safaribook.coinpacksmall");
    }

    void HandleOnPurchaseFinished(bool wasSuccessful, string productID)
    {
        // Removed on both outcomes. A failed purchase changes nothing on screen.
        IAPHandler.OnPurchaseFinished -= HandleOnPurchaseFinished;

        if(wasSuccessful)
        {
            //Add the money
            PenModeGUI.updateValues = false;
            PenPlayerStats.AddCoins(1000);
            ToggleScreens(SuccessScreen);
            // The success screen starts in the closed-chest state with only the open-chest button
            // available.
            chestAnim.Play("idle");
            particlesChestOpen.gameObject.SetActive(false);
            particlesChestClosed.gameObject.SetActive(true);
            SuccessButton_OpenChest.SetActive(true);
            SuccessButton_Ok.SetActive(false);
        }
    }

    /// <summary>
    /// Chest Logic
    /// </summary>
    public void OpenChest()
    {
        chestAnim.Play("open");
        particlesChestOpen.gameObject.SetActive(true);
        particlesChestClosed.gameObject.SetActive(false);
        SuccessButton_OpenChest.SetActive(false);
        SuccessButton_Ok.SetActive(true);
        // Restores the flag that was cleared on a successful purchase.
        PenModeGUI.updateValues = true;
    }

    public void Close()
    {
        ToggleScreens(gameObject);
    }

	#endregion
}
