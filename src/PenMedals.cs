using UnityEngine;

/// <summary>
/// Medals earned by caring for the animals. Progress is a step count per medal in PlayerPrefs; a
/// medal is earned once the count reaches its steps, and the caretaker announces it.
/// </summary>
public class PenMedals : MonoBehaviour
{
	#region Enums

	public enum MedalList { StuntDouble, SweetDreams, AFullPlate, LunchTime, SoFreshSoClean, SweetSmelling, DoctorKnowsBest }

	#endregion

	#region Public Variables

	/// <summary>
	/// Steps each medal needs, one per medal in MedalList order.
	/// </summary>
	public int[] stepsToEarn = { 10, 3, 1, 5, 3, 1, 1 };

	#endregion

	const string PlayerPrefsName_MedalProgress = "_MedalProgress";

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// An amount of 1 awards the medal at once; 0 counts one more step. An earned medal is left
	/// alone, so it is announced only once.
	/// </summary>
	public void ProgressAchievement(MedalList _medal, float _amount)
	{
		if (MedalEarned(_medal)) return;

		int steps = stepsToEarn[(int)_medal];
		int progress = PlayerPrefs.GetInt(_medal + PlayerPrefsName_MedalProgress, 0);

		if (_amount >= 1f)
			progress = steps;
		else
			progress++;

		PlayerPrefs.SetInt(_medal + PlayerPrefsName_MedalProgress, progress);
		PlayerPrefs.Save();

		if (MedalEarned(_medal))
		{
			Debug.Log("Medal earned: " + _medal);
			PenCaretakerController.i.SetCenterNotification(LanguageDictionary.GetText("MedalEarned") + " " + LanguageDictionary.GetText(_medal.ToString()));
		}
	}

	//----------------------------------------------------------------------------------------------
	public bool MedalEarned(MedalList _medal)
	{
		return PlayerPrefs.GetInt(_medal + PlayerPrefsName_MedalProgress, 0) >= stepsToEarn[(int)_medal];
	}

	#endregion
}
