using UnityEngine;

/// <summary>
/// One creature's pen in its small and large form; the two PenControllers are its children and
/// share the creature's animals.
/// </summary>
public class PenParent : MonoBehaviour
{
	#region Public Variables

	public PenModeController.SelectedPenCreature creatureType;

	public PenController smallPen;
	public PenController largePen;

	//Animals
	public PenAnimal animal;
	public PenAnimal animalMate;
	public PenAnimal animalBaby;

	public PenReleaseAnimation releaseAnimation;

	#endregion

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Brings up the pen that the saved stats call for, with the animals, and shows the stats; also
	/// used on entering the pen and after a release has reset it.
	/// </summary>
	public void PenUpgradeFinished()
	{
		bool large = PenAnimalStats.LargePenUnlocked(creatureType);

		smallPen.gameObject.SetActive(!large);
		largePen.gameObject.SetActive(large);

		PenController pen = large ? largePen : smallPen;
		pen.Activate(animal, animalMate, animalBaby);
		PenModeGUI.i.UpdateStats();
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// The pens are swapped while the screen is black.
	/// </summary>
	public void UpgradePen()
	{
		FadeToBlackPanel.i.FadeToBlack(0f, 1f, 0.5f, UpgradeAtBlack);
	}

	//----------------------------------------------------------------------------------------------
	public void FundRelease(bool _babyAdded)
	{
		releaseAnimation.ReleaseAnimal(_babyAdded);
	}

	#endregion

	#region Private Methods

	//----------------------------------------------------------------------------------------------
	void UpgradeAtBlack()
	{
		PenUpgradeFinished();

		FadeToBlackPanel.i.FadeToBlack(1f, 0f, 0.5f, UpgradeOver);
	}

	//----------------------------------------------------------------------------------------------
	void UpgradeOver() {}

	#endregion
}
