using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

/// <summary>
/// The pen scene's controller: takes the menus' choices (animal, AR or VR, caretaker), brings up
/// the chosen animal's pen and, in AR, shows it with its GUI only while an animal card is tracked.
/// </summary>
public class PenModeController : MonoBehaviour
{
	#region Enums

	public enum SelectedPenCreature { Gazelle, Giraffe, Hippopotamous, Lion, Zebra }

	public enum InteractionType { AR, VR }

	#endregion

	#region Public Variables

	public static PenModeController i;

	public static SelectedPenCreature selectedCreature;
	public static InteractionType interactionType;
	public static bool maleCaretaker = true;

	public PenMedals medalController;
	public PenQuestController questcontroller;
	public PenBathController bathController;
	public PenVRController vrController;
	public EnterPenMenus penMenus;

	public PenParent[] penParents;
	public GameObject penGUI;

	/// <summary>
	/// Each card's TrackableName is the name of its creature.
	/// </summary>
	public TrackableBehaviour[] animalCards;

	[HideInInspector] public PenParent selectedUpgardeParent;

	/// <summary>
	/// In VR the pen is always in view; in AR only while an animal card is tracked.
	/// </summary>
	public bool isTracking
	{
		get
		{
			return interactionType == InteractionType.VR || trackedCards.Count > 0;
		}
	}

	#endregion

	List<SelectedPenCreature> trackedCards = new List<SelectedPenCreature>();
	bool focusingFood;

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	void Awake()
	{
		i = this;
	}

	//----------------------------------------------------------------------------------------------
	void Start()
	{
		foreach (TrackableBehaviour card in animalCards)
		{
			SelectedPenCreature creature = (SelectedPenCreature)System.Enum.Parse(typeof(SelectedPenCreature), card.TrackableName);
			card.RegisterTrackableEventHandler(new AnimalCardHandler(this, creature));
		}
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// The animal buttons are named after the creatures. Turning the menus on asks "Do you have
	/// this card?" through their OnEnable; when they are on already it is asked here.
	/// </summary>
	public void SelectCreature()
	{
		selectedCreature = (SelectedPenCreature)System.Enum.Parse(typeof(SelectedPenCreature), UIButton.current.name);
		penMenus.SetTargetAnimal(selectedCreature);
		penMenus.mainMenu.SetActive(false);

		if (penMenus.gameObject.activeSelf)
			penMenus.ToggleScreen(penMenus.DoYouHaveThisCardScreen);
		else
			penMenus.gameObject.SetActive(true);
	}

	//----------------------------------------------------------------------------------------------
	public void SelectAR()
	{
		interactionType = InteractionType.AR;
		penMenus.ActivateCaretakerScreen();
	}

	//----------------------------------------------------------------------------------------------
	public void SelectVR()
	{
		interactionType = InteractionType.VR;
		penMenus.ActivateCaretakerScreen();
	}

	//----------------------------------------------------------------------------------------------
	public void SelectMaleCaretaker()
	{
		maleCaretaker = true;
		EnterPen();
	}

	//----------------------------------------------------------------------------------------------
	public void SelectFemaleCaretaker()
	{
		maleCaretaker = false;
		EnterPen();
	}

	//----------------------------------------------------------------------------------------------
	public void ToggleSceneAndGUI(bool _on)
	{
		selectedUpgardeParent.gameObject.SetActive(_on);
		penGUI.SetActive(_on);
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// Shows the view from the mate's camera for 5 seconds.
	/// </summary>
	public void MateVisionOn()
	{
		StartCoroutine(MateVision(PenController.activePen.myAnimalMate));
	}

	#endregion

	#region Private Methods

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// In VR the camera eases to the food, zoomed in, while the animal eats, and back after.
	/// </summary>
	void Update()
	{
		if (interactionType != InteractionType.VR || PenAnimal.penAnimalEating == focusingFood) return;

		focusingFood = PenAnimal.penAnimalEating;

		if (focusingFood)
			vrController.FocusTarget(PenController.activePen.myAnimal.foodPosition.position, 0.5f);
		else
			vrController.ResetCamera();
	}

	//----------------------------------------------------------------------------------------------
	/// <summary>
	/// The pen and its GUI are switched on before the pen is brought up, so its controllers and
	/// the caretaker are awake and enabled when they are activated; in AR they are hidden again
	/// until a card is tracked.
	/// </summary>
	void EnterPen()
	{
		penMenus.gameObject.SetActive(false);
		penGUI.SetActive(true);

		foreach (PenParent parent in penParents)
		{
			if (parent.creatureType == selectedCreature)
				selectedUpgardeParent = parent;

			parent.gameObject.SetActive(parent.creatureType == selectedCreature);
		}

		vrController.gameObject.SetActive(interactionType == InteractionType.VR);

		selectedUpgardeParent.PenUpgradeFinished();

		ToggleSceneAndGUI(isTracking);
	}

	//----------------------------------------------------------------------------------------------
	IEnumerator MateVision(PenAnimal _mate)
	{
		_mate.ToggleMateVision(true);

		yield return new WaitForSeconds(5f);

		_mate.ToggleMateVision(false);
	}

	//----------------------------------------------------------------------------------------------
	void CardFound(SelectedPenCreature _creature)
	{
		if (!trackedCards.Contains(_creature))
			trackedCards.Add(_creature);

		// The menus decide what a tracked card means to them, e.g. unlocking its animal.
		penMenus.TrackingAnimal(_creature);

		if (interactionType == InteractionType.AR && selectedUpgardeParent != null)
			ToggleSceneAndGUI(true);
	}

	//----------------------------------------------------------------------------------------------
	void CardLost(SelectedPenCreature _creature)
	{
		trackedCards.Remove(_creature);

		if (interactionType == InteractionType.AR && selectedUpgardeParent != null)
			ToggleSceneAndGUI(isTracking);
	}

	#endregion

	#region Card Tracking

	/// <summary>
	/// Vuforia doesn't say which card changed, so each card gets a handler that knows its creature.
	/// </summary>
	class AnimalCardHandler : ITrackableEventHandler
	{
		PenModeController controller;
		SelectedPenCreature creature;

		//----------------------------------------------------------------------------------------------
		public AnimalCardHandler(PenModeController _controller, SelectedPenCreature _creature)
		{
			controller = _controller;
			creature = _creature;
		}

		//----------------------------------------------------------------------------------------------
		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
		{
			// Detected, tracked and extended-tracked count as found; every other status counts as
			// lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				controller.CardFound(creature);
			}
			else
			{
				controller.CardLost(creature);
			}
		}
	}

	#endregion
}
