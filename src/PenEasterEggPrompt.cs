/*
 * Holds one easter-egg question at a time: PromptEasterEgg stores the action, shows the localized
 * text and opens the screen; Confirm hides the screen and runs that action; Cancel only hides it.
 */
using UnityEngine;

/// <summary>
/// Asks before an easter egg plays; the egg's action runs only on Confirm.
/// </summary>
public class PenEasterEggPrompt : MonoBehaviour
{
	#region Public Variables

	/// <summary>
	/// Set in Awake, so the latest instance to wake is the one reached through it.
	/// </summary>
	public static PenEasterEggPrompt i;

	public GameObject promptScreen;
	public UILabel promptLabel;

	#endregion

	System.Action onConfirm;

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	void Awake()
	{
		i = this;
		promptScreen.SetActive(false);
	}

	//----------------------------------------------------------------------------------------------
	public void PromptEasterEgg(System.Action _onConfirm, string _easterEggID)
	{
		onConfirm = _onConfirm;
		promptLabel.text = LanguageDictionary.GetText(_easterEggID);
		promptScreen.SetActive(true);
	}

	//----------------------------------------------------------------------------------------------
	public void Confirm()
	{
		promptScreen.SetActive(false);
		// The screen is hidden first, so an action that prompts again leaves the new prompt
		// showing.
		onConfirm();
	}

	//----------------------------------------------------------------------------------------------
	public void Cancel()
	{
		promptScreen.SetActive(false);
	}

	#endregion
}
