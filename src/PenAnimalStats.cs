/*
 * Saves each creature's unlock, pen upgrade, mate and baby flags, along with its hunger and
 * cleanliness, in PlayerPrefs. Each key is the creature enum name plus a suffix. Hunger and
 * cleanliness are stored as a value with the time it was set, and each read subtracts the hours
 * since then divided by a fixed depletion period. As a result the values fall over real time
 * without any ticking code. Every setter saves immediately.
 */
using UnityEngine;

public class PenAnimalStats : MonoBehaviour
{
	/// <summary>
	/// Hunger goes from full to empty in 12 hours and cleanliness in 24. For example, hunger saved
	/// at 0.6 reads 0.6 - 3/12 = 0.35 three hours later.
	/// </summary>
	const float hoursToDepleteHunger = 12f;
	const float hoursToDepleteCleanliness = 24f;
	
	const string Stats_PlayerPrefsName_HungerDateTime = "_HungerDateTime";
	const string Stats_PlayerPrefsName_HungerLevel = "_HungerLastValue";
	const string Stats_PlayerPrefsName_CleanlinessDateTime = "_CleanlinessDateTime";
	const string Stats_PlayerPrefsName_CleanlinessLevel = "_CleanlinessLastValue";
	const string Stats_PlayerPrefsName_Locked = "_IsLocked";
	const string Stats_PlayerPrefsName_PenUpgrade = "_IsUpgraded";
	const string Stats_PlayerPrefsName_MateAdded = "_MateAdded";
	const string Stats_PlayerPrefsName_BabyAdded = "_BabyAdded";

	public static bool CreatureUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		// Gazelle counts as unlocked without any saved flag.
		if(_penAnimal == PenModeController.SelectedPenCreature.Gazelle) return true;
		
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_Locked, 0) == 1;
	}
	
	public static void SetCreatureUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		// A creature that is already unlocked keeps its stats. A first unlock starts both stats at
		// 0.6, stamped with the current time.
		if(CreatureUnlocked(_penAnimal)) return;
		
		SetNewHungerLevel(_penAnimal, 0.6f);
		SetNewCleanlinessLevel(_penAnimal, 0.6f);
		
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// This sets only the flags for the five listed creatures, with no starting stats. A creature
	/// with no saved stats reads hunger 1 - 6/12 = 0.5 and cleanliness 1 - 6/24 = 0.75. Those
	/// values do not fall until one is saved, because the missing time defaults to six hours before
	/// each read.
	/// </summary>
	public static void SetAllCreaturesUnlocked()
	{
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Gazelle + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Giraffe + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Hippopotamous + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Lion + Stats_PlayerPrefsName_Locked, 1);
		PlayerPrefs.SetInt(PenModeController.SelectedPenCreature.Zebra + Stats_PlayerPrefsName_Locked, 1);
		
		PlayerPrefs.Save();
	}
	
	public static bool LargePenUnlocked(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 0) == 1;
	}
	
	public static void UpgradeCreaturePen(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 1);
		PlayerPrefs.Save();
	}

	public static bool MateAdded(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 0) == 1;
	}
	
	public static void AddMate(PenModeController.SelectedPenCreature _penAnimal)
	{
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 1);
		PlayerPrefs.Save();
	}
	
	public static bool BabyAdded(PenModeController.SelectedPenCreature _penAnimal)
	{
		return PlayerPrefs.GetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 0) == 1;
	}
	
	public static void AddBaby(PenModeController.SelectedPenCreature _penAnimal)
	{		
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Drops both stats to 0.25 and clears the upgrade, mate and baby flags, but leaves the unlock
	/// flag as it is.
	/// </summary>
	public static void ResetCreaturePenAndMate(PenModeController.SelectedPenCreature _penAnimal)
	{
		SetNewHungerLevel(_penAnimal, 0.25f);
		SetNewCleanlinessLevel(_penAnimal, 0.25f);
		
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_PenUpgrade, 0);
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_MateAdded, 0);
		PlayerPrefs.SetInt(_penAnimal + Stats_PlayerPrefsName_BabyAdded, 0);
		PlayerPrefs.Save();
	}
	
	public static void SetNewHungerLevel(PenModeController.SelectedPenCreature _penAnimal, float _hungerLevel)
	{
		// The time is stored as DateTime.ToBinary text so that HoursSinceUpdate can rebuild it,
		// including its local kind, with FromBinary.
		PlayerPrefs.SetString(_penAnimal + Stats_PlayerPrefsName_HungerDateTime, System.Convert.ToString(System.DateTime.Now.ToBinary()));
		PlayerPrefs.SetFloat(_penAnimal + Stats_PlayerPrefsName_HungerLevel, _hungerLevel);
		PlayerPrefs.Save();
	}
	
	public static void SetNewCleanlinessLevel(PenModeController.SelectedPenCreature _penAnimal, float _cleanlinessLevel)
	{
		PlayerPrefs.SetString(_penAnimal + Stats_PlayerPrefsName_CleanlinessDateTime, System.Convert.ToString(System.DateTime.Now.ToBinary()));
		PlayerPrefs.SetFloat(_penAnimal + Stats_PlayerPrefsName_CleanlinessLevel, _cleanlinessLevel);
		PlayerPrefs.Save();
	}
	
	public static float GetHungerValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		// A locked creature always reports 0.6, the same level a first unlock saves.
		if(!CreatureUnlocked(_penAnimal)) return 0.6f;
		
		float deltaHours = HoursSinceUpdate(_penAnimal, Stats_PlayerPrefsName_HungerDateTime);
	
		float startingValue = PlayerPrefs.GetFloat(_penAnimal + Stats_PlayerPrefsName_HungerLevel, 1f);
		
		return Mathf.Clamp01( startingValue - (deltaHours/hoursToDepleteHunger) );
	}
	
	public static float GetCleanlinessValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		if(!CreatureUnlocked(_penAnimal)) return 0.6f;
		
		float deltaHours = HoursSinceUpdate(_penAnimal, Stats_PlayerPrefsName_CleanlinessDateTime);
	
		float startingValue = PlayerPrefs.GetFloat(_penAnimal + Stats_PlayerPrefsName_CleanlinessLevel, 1f);

		return Mathf.Clamp01( startingValue - (deltaHours/hoursToDepleteCleanliness) );
	}
	
	public static float GetHappinessValue(PenModeController.SelectedPenCreature _penAnimal)
	{
		float hunger = GetHungerValue(_penAnimal);
		float cleanliness = GetCleanlinessValue(_penAnimal);
		
		// If either stat is under 0.2, happiness is 0. Otherwise it is their mean; for example,
		// 0.5 and 0.75 give 0.625.
		if(hunger < 0.2f || cleanliness < 0.2f) return 0f;
		
		return (hunger + cleanliness) / 2;
	}
	
	private static float HoursSinceUpdate(PenModeController.SelectedPenCreature _penAnimal, string _key)
	{
		string prefString = PlayerPrefs.GetString(_penAnimal + _key, System.Convert.ToString(System.DateTime.Now.AddHours(-6).ToBinary()));
		
		long lastTimeBin = System.Convert.ToInt64(prefString);
		
		System.DateTime lastTime = System.DateTime.FromBinary(lastTimeBin);
		
		// A saved time later than now gives negative hours, which raises the value until it is
		// clamped to 1.
		return (float)System.DateTime.Now.Subtract( lastTime ).TotalHours;
	}
}
