using UnityEngine;
using System.Collections;

/// <summary>
/// The pen's stats bars and coins display.
/// </summary>
public class PenModeGUI : MonoBehaviour
{
	#region Public Variables

	public static PenModeGUI i;

	/// <summary>
	/// While cleared the coins display holds its value, e.g. until bought coins leave the chest.
	/// </summary>
	public static bool updateValues = true;

	public UISlider stats_Hunger;
	public UISlider stats_Clean;
	public UISlider stats_Happy;
	public UILabel coinsLabel;

	#endregion

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	void Awake()
	{
		i = this;
	}

	//----------------------------------------------------------------------------------------------
	void OnEnable()
	{
		UpdateStats();
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Sets the bars at once to the selected creature's saved stats.
	/// </summary>
	public void UpdateStats()
	{
		stats_Hunger.value = PenAnimalStats.GetHungerValue(PenModeController.selectedCreature);
		stats_Clean.value = PenAnimalStats.GetCleanlinessValue(PenModeController.selectedCreature);
		stats_Happy.value = PenAnimalStats.GetHappinessValue(PenModeController.selectedCreature);
	}

	//----------------------------------------------------------------------------------------------
	public void TweenStatsBar(UISlider _bar, float _value, float _time)
	{
		StartCoroutine(TweeningStatsBar(_bar, _value, _time));
	}

	#endregion

	#region Private Methods

	//----------------------------------------------------------------------------------------------
	void Update()
	{
		if (updateValues)
			coinsLabel.text = PenPlayerStats.playerCoins.ToString();
	}

	//----------------------------------------------------------------------------------------------
	IEnumerator TweeningStatsBar(UISlider _bar, float _value, float _time)
	{
		float startValue = _bar.value;
		float timeLeft = _time;

		while (timeLeft > 0f)
		{
			timeLeft -= Time.deltaTime;
			_bar.value = Mathf.Lerp(startValue, _value, 1 - (timeLeft / _time));
			yield return null;
		}

		// The last frame can overshoot, so the bar is snapped to the exact value.
		_bar.value = _value;
	}

	#endregion
}
