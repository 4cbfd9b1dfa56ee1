using UnityEngine;

/// <summary>
/// Runs one quest at a time in the active pen. The static flags tell the shop which fix is
/// needed; a new quest starts when the animal sleeps after the last one is done.
/// </summary>
public class PenQuestController : MonoBehaviour
{
	#region Enums

	/// <summary>
	/// A quest's questID read as its problem; None is a quest solved by tapping alone.
	/// </summary>
	public enum QuestProblem { None, Sick, Hurt, ToyBroken, CameraBroken, FenceBroken }

	#endregion

	#region Public Variables

	public static bool restrictMovement;
	public static bool animalSick;
	public static bool animalHurt;
	public static bool toyRepair;
	public static bool cameraRepair;
	public static bool fenceRepair;

	#endregion

	PenQuestObject activeQuest;
	PenController activePen;
	bool questCompleteHandled;

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	public void ActivatePen(PenController _pen)
	{
		activePen = _pen;

		EndRunningQuest();

		if (_pen.quests.Length == 0) return;

		activeQuest = _pen.quests[Random.Range(0, _pen.quests.Length)];
		activeQuest.ActivateQuest();
		questCompleteHandled = false;

		QuestProblem problem = (QuestProblem)activeQuest.questID;
		SetProblem(problem);

		PenCaretakerController.CaretakerIconType icon = PenCaretakerController.CaretakerIconType.Repair;
		if (problem == QuestProblem.None)
			icon = PenCaretakerController.CaretakerIconType.Tap;
		else if (problem == QuestProblem.Sick || problem == QuestProblem.Hurt)
			icon = PenCaretakerController.CaretakerIconType.Medicine;

		PenCaretakerController.i.SetValue(LanguageDictionary.GetText("Quest" + activeQuest.questID + "_Title"), LanguageDictionary.GetText("Quest" + activeQuest.questID + "_Action"), true, icon);
	}

	//----------------------------------------------------------------------------------------------
	public void BuyFromShop(string _productName)
	{
		if (_productName == "Medicine")
			SolveProblem(QuestProblem.Sick);
		else if (_productName == "ShopVet")
			SolveProblem(QuestProblem.Hurt);
		else if (_productName == "Toy")
			SolveProblem(QuestProblem.ToyBroken);
		else if (_productName == "Camera")
			SolveProblem(QuestProblem.CameraBroken);
		else if (_productName == "Fence")
			SolveProblem(QuestProblem.FenceBroken);
		else if (_productName == "FundRelease")
		{
			// The animal leaves, so its quest is dropped unfinished.
			EndRunningQuest();
		}
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Falling asleep after the quest is done starts a new day with the next quest.
	/// </summary>
	public void EnterState(PenAnimal.AnimalState _state)
	{
		if (_state == PenAnimal.AnimalState.Sleeping && activeQuest != null && activeQuest.questComplete)
		{
			ActivatePen(activePen);
		}
	}

	#endregion

	#region Private Methods

	//----------------------------------------------------------------------------------------------
	void Update()
	{
		// A quest completes either by tapping its last tappable or through the shop.
		if (activeQuest != null && activeQuest.questComplete && !questCompleteHandled)
		{
			questCompleteHandled = true;
			SetProblem(QuestProblem.None);
			PenCaretakerController.i.LowerAlert();
		}
	}

	//----------------------------------------------------------------------------------------------
	void SolveProblem(QuestProblem _problem)
	{
		if (activeQuest == null || (QuestProblem)activeQuest.questID != _problem) return;

		SetProblem(QuestProblem.None);
		activeQuest.CompleteQuest();
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// A completed quest was already cleaned up, and its destroyed tappables must not be touched
	/// again, so only an unfinished one is ended.
	/// </summary>
	void EndRunningQuest()
	{
		if (activeQuest != null && !activeQuest.questComplete)
			activeQuest.EndQuest();

		activeQuest = null;
		SetProblem(QuestProblem.None);
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Raises only the flag of the given problem (None clears them all). A sick or hurt animal
	/// stays put.
	/// </summary>
	void SetProblem(QuestProblem _problem)
	{
		animalSick = _problem == QuestProblem.Sick;
		animalHurt = _problem == QuestProblem.Hurt;
		toyRepair = _problem == QuestProblem.ToyBroken;
		cameraRepair = _problem == QuestProblem.CameraBroken;
		fenceRepair = _problem == QuestProblem.FenceBroken;

		restrictMovement = animalSick || animalHurt;
	}

	#endregion
}
