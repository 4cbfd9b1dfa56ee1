/*
 * When its OnClick runs, advances the chosen medal by 1 through PenModeController.i's medal
 * controller.
 */
using UnityEngine;

public class PenAwardMedalOnTap : MonoBehaviour
{
	public PenMedals.MedalList awardedMedal;

	public void OnClick()
	{
		PenModeController.i.medalController.ProgressAchievement(awardedMedal, 1f);
	}
}
