/*
 * Plays the release cutscene as a chain of fade callbacks. ReleaseAnimal fades to black,
 * FadeToBlackFinished swaps to the release GUI and fades back in, and BeginRelease runs the
 * scripted walk, gate, roar and run sequence. FadedToBlackPostRelease then restores the GUI and
 * finishes the pen upgrade before ReleaseFinished hides this object. The static releasingAnimal
 * flag is shared state that PenVRController reads to disable its camera and touch input while the
 * cutscene plays.
 */
using System;
using UnityEngine;
using System.Collections;

public class PenReleaseAnimation : MonoBehaviour
{
	/// <summary>
	/// Set true once the screen is black and reset when the sequence ends; static so other classes
	/// can read it without a reference.
	/// </summary>
	public static bool releasingAnimal;
	public PenModeController penController;
	/// <summary>
	/// Searched by creature type; the first entry matching the selected creature supplies the three
	/// animals.
	/// </summary>
	public PenReleaseAnimationAnimals[] animalSets;
	public GameObject releaseAnimToggle;
	public GameObject gateAnimation;
	public Transform[] gateDoors;
	public GameObject regularGUI;
	public GameObject releaseGUI;
	public Transform startPosition_Main;
	public Transform walkToPosition_InsideGate_Main;
	public Transform walkToPosition_OutsideGate_Main;
	public Transform startPosition_Mate;
	public Transform startPosition_Baby;
	public Transform walkToPosition_OutsideGate_Mate;
	public float walkTime;
	public float runTime;
	/// <summary>
	/// Decides whether the baby is visible and whether it runs out after the mate.
	/// </summary>
	bool babyAdded;

	public void ReleaseAnimal(bool _babyAdded)
	{
		babyAdded = _babyAdded;

		// Toggled off here and back on in FadeToBlackFinished, once the screen is black.
		releaseAnimToggle.SetActive(false);
		gameObject.SetActive(true);

		// Each release begins with every gate door at the same rotation before the gate animation
		// plays again.
		foreach (Transform _gd in gateDoors)
		{
			_gd.rotation = Quaternion.identity;
		}

		FadeToBlackPanel.i.FadeToBlack(0f, 1f, 1f, FadeToBlackFinished);
	}

	public void FadeToBlackFinished()
	{
		releasingAnimal = true;
		releaseAnimToggle.SetActive(true);
		regularGUI.SetActive(false);
		releaseGUI.SetActive(true);
		FadeToBlackPanel.i.FadeToBlack(1f, 0f, 1f, BeginRelease);
	}

	public void BeginRelease()
	{
		StartCoroutine(ReleasingAnimation());
	}

	IEnumerator ReleasingAnimation()
	{
		GameObject mainAnimal = null;
		GameObject mateAnimal = null;
		GameObject babyAnimal = null;
		// Stops at the first set whose creatureType equals the selected creature.
		foreach (PenReleaseAnimationAnimals _targetAnimals in animalSets)
		{
			if (_targetAnimals.creatureType == PenModeController.selectedCreature)
			{
				mainAnimal = _targetAnimals.animal_Main;
				mateAnimal = _targetAnimals.animal_Mate;
				babyAnimal = _targetAnimals.animal_Baby;
				break;
			}
		}

		// Removing any leftover iTween component keeps an earlier tween from still driving the
		// animal when the new MoveTo calls start.
		if (mainAnimal.GetComponent<iTween>() != null)
		{
			Destroy(mainAnimal.GetComponent<iTween>());
		}

		if (mateAnimal.GetComponent<iTween>() != null)
		{
			Destroy(mateAnimal.GetComponent<iTween>());
		}
	
		if (babyAnimal.GetComponent<iTween>() != null)
		{
			Destroy(babyAnimal.GetComponent<iTween>());
		}

		mainAnimal.SetActive(true);
		mateAnimal.SetActive(true);
		// The baby is placed and animated either way but only visible when a baby was added.
		babyAnimal.SetActive(babyAdded);
		mainAnimal.transform.position = startPosition_Main.position;
		mateAnimal.transform.position = startPosition_Mate.position;
		babyAnimal.transform.position = startPosition_Baby.position;

        mainAnimal.GetComponent<Animation>().Play("idle_1");
        mateAnimal.GetComponent<Animation>().Play("idle_1");
        babyAnimal.GetComponent<Animation>().Play("idle_1");
        mainAnimal.GetComponent<Animation>().Play("walk");

        iTween.MoveTo(mainAnimal, iTween.Hash("position", walkToPosition_InsideGate_Main.position, "time", walkTime, "easetype", iTween.EaseType.linear));
		mainAnimal.transform.LookAt(walkToPosition_InsideGate_Main.position, Vector3.up);
		// The wait equals the tween's duration, so idle starts as the animal reaches the inside
		// gate point.
		yield return new WaitForSeconds(walkTime);
		mainAnimal.GetComponent<Animation>().Play("idle_1");
		yield return new WaitForSeconds(0.25f);

		gateAnimation.GetComponent<Animation>().Play();
		// Yields one frame, then polls each frame until the gate animation stops, so the roar
		// starts only after it ends.
		yield return null;
		while (gateAnimation.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		
		mainAnimal.GetComponent<Animation>().Play("roar");
		mainAnimal.GetComponent<AudioSource>().Play();
		yield return null;

		// The same polling waits out the roar clip before the run begins.
		while (mainAnimal.GetComponent<Animation>().isPlaying)
		{
            yield return null;
		}

		// This object's own AudioSource plays as the run starts, separate from the roar played on
		// the animal.
		GetComponent<AudioSource>().Play();

		mainAnimal.GetComponent<Animation>().Play("run");
		iTween.MoveTo(mainAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Main.position, "time", runTime, "easetype", iTween.EaseType.linear));
		mainAnimal.transform.LookAt(walkToPosition_OutsideGate_Main.position, Vector3.up);
		// Staggers departures: the mate starts 0.25 s after the main animal, and the baby, when
		// present, another 0.5 s later.
		yield return new WaitForSeconds(0.25f);

		mateAnimal.GetComponent<Animation>().Play("run");
		// The mate runs to, and faces, its own outside point.
		iTween.MoveTo(mateAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Mate.position, "time", runTime, "easetype", iTween.EaseType.linear));
		mateAnimal.transform.LookAt(walkToPosition_OutsideGate_Mate.position, Vector3.up);
		if (babyAdded)
		{
			yield return new WaitForSeconds(0.5f);
			babyAnimal.GetComponent<Animation>().Play("run");
			iTween.MoveTo(babyAnimal, iTween.Hash("position", walkToPosition_OutsideGate_Main.position, "time", runTime, "easetype", iTween.EaseType.linear));
			babyAnimal.transform.LookAt(walkToPosition_OutsideGate_Mate.position, Vector3.up);
		}

		yield return new WaitForSeconds(0.5f);

		// DisplayText's return value is used as the wait, so the coroutine resumes once the
		// message has had its time on screen.
		yield return new WaitForSeconds(FadeToBlackPanel.i.DisplayText(LanguageDictionary.GetText(PenModeController.selectedCreature.ToString()) + " " + LanguageDictionary.GetText("ReleaseSuccess"), 1.5f));
		yield return new WaitForSeconds(0.25f);

        yield return new WaitForSeconds(0.25f);

        string prefix = LanguageDictionary.GetText("GotANew");
        string creature = LanguageDictionary.GetText(PenModeController.selectedCreature.ToString());
        string suffix = LanguageDictionary.GetText("ToCareFor");

        // In German the article and relative pronoun must match the creature's grammatical gender,
        // so fixed masculine, feminine and neuter phrasings replace the generic prefix and suffix.
        // Other languages, and creatures not listed, keep the dictionary texts.
        switch (LanguageDictionary.currentLanguage)
        {
            case "German":
                switch (PenModeController.selectedCreature.ToString())
                {
                    case "Elephant":
                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;
                    case "Giraffe":
                        prefix = "Zeit für eine neue";
                        suffix = "um die du dich kümmern kannst!";
                        break;
                    case "Hippopotamous":
                        prefix = "Zeit für ein neues";
                        suffix = "um das du dich kümmern kannst!";
                        break;
                    case "Lion":
                        prefix = "Zeit für einen neuen";
                        suffix = "um den du dich kümmern kannst!";
                        break;
                    case "Gazelle":
                        prefix = "Zeit für eine neue";
                        suffix = "um die du dich kümmern kannst!";
                        break;
                    case "Zebra":
                        prefix = "Zeit für ein neues";
                        suffix = "um das du dich kümmern kannst!";
                        break;
                }
                break;
        }

        yield return new WaitForSeconds(FadeToBlackPanel.i.DisplayText(prefix + " " + creature + " " + suffix, 2.5f));
		yield return new WaitForSeconds(0.25f);

		// The fade and its callback run on their own; the coroutine waits one second, then hides
		// the main animal and mate and clears the flag.
		FadeToBlackPanel.i.FadeToBlack(0f, 1f, 1f, FadedToBlackPostRelease);

		yield return new WaitForSeconds(1f);

		mainAnimal.SetActive(false);
		mateAnimal.SetActive(false);
		releasingAnimal = false;
	}

	public void FadedToBlackPostRelease()
	{
		// Cleared here as well as at the end of the coroutine, whichever runs first.
		releasingAnimal = false;
		releaseAnimToggle.SetActive(false);
		regularGUI.SetActive(true);
		releaseGUI.SetActive(false);

		// In VR mode the scene and GUI are toggled back to match the controller's current tracking
		// state.
		if (PenModeController.interactionType == PenModeController.InteractionType.VR)
		{
			penController.ToggleSceneAndGUI(penController.isTracking);
		}
		
		// Tells the upgrade that started the release that it has finished, before the screen fades
		// back in.
		penController.selectedUpgardeParent.PenUpgradeFinished();
		FadeToBlackPanel.i.FadeToBlack(1f, 0f, 1f, ReleaseFinished);
	}

	public void ReleaseFinished()
	{
		// Last step of the chain; the cutscene stays inactive until ReleaseAnimal activates this
		// object again.
		gameObject.SetActive(false);
	}
}

/// <summary>
/// Serializable so the animalSets entries can be filled in the Inspector; name is not read by the
/// release code.
/// </summary>
[Serializable]
public class PenReleaseAnimationAnimals
{
	public string name;
	public PenModeController.SelectedPenCreature creatureType;
	public GameObject animal_Main;
	public GameObject animal_Mate;
	public GameObject animal_Baby;
}
