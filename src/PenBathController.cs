/*
 * Runs the bath sequence. EnterBath shows only the animal matching the creature type and fades to
 * black. StartBath swaps in the bath scene and GUI, then fades in and starts BathRoutine. The
 * routine subscribes to finger events and polls the shared counter scrubbingRinsingSeconds, which
 * the finger-move handler raises while scrubbing and lowers while rinsing. After rinsing it
 * unsubscribes, plays the clean audio and progresses achievements, then fades out to EndBath,
 * which restores the regular GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PenBathController : MonoBehaviour 
{
    #region Enums

    enum BathPhase { Scrubbing, Rinsing }

	#endregion

	#region Public Variables

    /// <summary>
    /// Static, so any code can read whether a bath is running without an instance. It is true from
    /// StartBath until EndBath.
    /// </summary>
    public static bool bathActive = false;

    BathPhase bathPhase;

	public PenBathAnimal[] animals;
	PenBathAnimal selectedAnimal;

    public PenModeController penController;

	public GameObject bathScene;

    public GameObject regularGUI;
    public GameObject bathGUI;
    public GameObject scrubMessage;
    public GameObject rinseMessage;
    public GameObject cleanMessage;
    public UISlider cleanMeter;
	public GameObject scrubIcon;
	public GameObject rinseIcon;
	public GameObject scrubbingBrush;
	public GameObject rinsingStream;
	public GameObject rinsingHitArea;
	public GameObject cleanParticles;
	public GameObject tutorialFinger;

    public Camera bathCam;

    public bool scrubbingAnimal;
	/// <summary>
	/// Shared between HandleOnFingerMove, which changes it, and BathRoutine, which polls it. With
	/// the required value of 5 it climbs to 5 while scrubbing, then falls to 0 while rinsing.
	/// </summary>
	float scrubbingRinsingSeconds = 0;
    public float requiredNumberOfScrubbingSeconds = 5;

    #endregion

    #region Public Methods

    public void EnterBath(PenModeController.SelectedPenCreature _creatureType)
    {
        //Decide what animal to show
        foreach(PenBathAnimal anim in animals)
        {
            // Only the animal whose creature matches stays active. If none matches, selectedAnimal
            // keeps whatever it held before.
            anim.gameObject.SetActive(anim.myCreature == _creatureType);
            if(anim.myCreature == _creatureType)
                selectedAnimal = anim;
        }

        //Fade
        FadeToBlackPanel.i.FadeToBlack(0f, 1f, 0.5f, StartBath);
    }

    public void StartBath()
    {
        // This is set only after the fade to black completes, because StartBath is the fade's
        // callback.
        bathActive = true;
        bathScene.SetActive(true);

        //Activate correct GUI
        regularGUI.SetActive(false);
        bathGUI.SetActive(true);

		//Activate the scrubbing icon
		scrubIcon.SetActive(true);
		rinseIcon.SetActive(false);

		//Disable messages
		cleanMessage.SetActive(false);

        //Disable particles
        cleanParticles.SetActive(false);

        //Fade in
        FadeToBlackPanel.i.FadeToBlack(1f, 0f, 0.5f, StartBathRoutine);
    }

    public void StartBathRoutine()
    {
        // BathRoutine needs a coroutine for its wait loops, and the fade callback can only call a
        // plain method.
        StartCoroutine(BathRoutine());
    }

    IEnumerator BathRoutine()
    {
        // These handlers stay subscribed for the whole scrub and rinse. They are removed only
        // after rinsing ends.
        FingerGestures.OnFingerDown += HandleOnFingerDown;
        FingerGestures.OnFingerMove += HandleOnFingerMove;
        FingerGestures.OnFingerUp += HandleOnFingerUp;

		tutorialFinger.SetActive(true);

        //Start Scrubbing
        bathPhase = BathPhase.Scrubbing;
        scrubMessage.SetActive(true);
        // Scrubbing always starts from zero, so a previous bath's leftover value has no effect.
        scrubbingRinsingSeconds = 0;
        scrubbingBrush.SetActive(true);

        //wait for the continue sign
		while(tutorialFinger.activeSelf)
            yield return null;

        //Wait till the time is up
        while(scrubbingRinsingSeconds < requiredNumberOfScrubbingSeconds)
            yield return null;

        // Clamps any overshoot. For example, if a frame adds 0.1 at 4.95, the counter is 5.05;
        // resetting it to 5 makes rinsing need exactly as much motion as scrubbing did.
        scrubbingRinsingSeconds = requiredNumberOfScrubbingSeconds;

        // Switching the phase changes HandleOnFingerMove from adding time to subtracting it.
        bathPhase = BathPhase.Rinsing;
		scrubIcon.SetActive(false);
		rinseIcon.SetActive(true);
        scrubMessage.SetActive(false);
        rinseMessage.SetActive(true);
 
        //Wait till its finished rinsing
        while(scrubbingRinsingSeconds > 0)
            yield return null;

        //Stop scrubbing and rinsing just in case its on still
        HandleOnFingerUp(0, Input.mousePosition, 1);
        // Handlers are removed only after the forced finger-up just above, so no input can restart
        // the brush or stream once rinsing is done.
        FingerGestures.OnFingerDown -= HandleOnFingerDown;
        FingerGestures.OnFingerMove -= HandleOnFingerMove;
        FingerGestures.OnFingerUp -= HandleOnFingerUp;

        rinseMessage.SetActive(false);
        cleanMessage.SetActive(true);
        cleanParticles.SetActive(true);
        // The routine waits on this same AudioSource below, so the fade out starts only after the
        // clip stops.
        GetComponent<AudioSource>().Play();

        //Check achievements
        PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.SoFreshSoClean, 0);
        // The two achievements are progressed with the arguments 0 and 1 respectively.
        PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.SweetSmelling, 1);

        //Wait for audio to end
        while(GetComponent<AudioSource>().isPlaying)
            yield return null;

        //Fade out
        FadeToBlackPanel.i.FadeToBlack(0f, 1f, 0.5f, EndBath);
    }

    /// <summary>
    /// Called by the fade-to-black callback, so the scene swap happens while the screen is dark.
    /// </summary>
    public void EndBath()
    {
        //Turn everything off
        bathActive = false;

        //Toggle AR scenes off
        if(PenModeController.interactionType == PenModeController.InteractionType.AR)
            penController.ToggleSceneAndGUI(penController.isTracking);

		bathScene.SetActive(false);

        //Toggle GUI
        regularGUI.SetActive(true);
        bathGUI.SetActive(false);

        //Fade Back
        FadeToBlackPanel.i.FadeToBlack(1f, 0f, 0.5f, BathOver);
    }

    /// <summary>
    /// While the tutorial finger is shown, this puts the brush on whatever surface the finger
    /// covers. It runs in LateUpdate, after every Update call in the frame.
    /// </summary>
    void LateUpdate()
    {
		//Tutorial finger
		if(tutorialFinger.activeSelf)
		{
			RaycastHit hit;
			// The finger lives in UI space, so its world position goes through the UI camera to a
			// screen point, then becomes a ray from the bath camera.
			if(Physics.Raycast(bathCam.ScreenPointToRay(UICamera.mainCamera.WorldToScreenPoint(tutorialFinger.transform.position)), out hit))
			{
				scrubbingBrush.transform.position = hit.point;
				scrubbingBrush.transform.rotation = Quaternion.LookRotation(hit.normal);
			}
		}
    }

    public void BathOver() {}

    #endregion


    #region Private Methods

    void HandleOnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Scrubbing counts only if the press starts on the animal; a drag that begins elsewhere
        // never counts.
        scrubbingAnimal = false;

        //Are we over the animal?
        RaycastHit hit;
        if(Physics.Raycast(bathCam.ScreenPointToRay(fingerPos), out hit))
        {
            scrubbingAnimal = selectedAnimal.TouchingAnimal(hit.collider);
        }
        else
            selectedAnimal.StopScrubbing();
    }

    void HandleOnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        bool showBrush = false;
        bool showRinse = false;

        //Are we over the animal?
        RaycastHit hit;
        // Both conditions are needed: the press began on the animal and the finger is still over
        // it now.
        if(scrubbingAnimal && Physics.Raycast(bathCam.ScreenPointToRay(fingerPos), out hit) && selectedAnimal.TouchingAnimal(hit.collider))
        {
			//Turn the finger off since we've done it correctly
			tutorialFinger.SetActive(false);

            if(bathPhase == BathPhase.Scrubbing)
            {
                // Time is added only on move events, so a finger held still does not advance the
                // counter.
                scrubbingRinsingSeconds += Time.deltaTime;

                showBrush = true;
                scrubbingBrush.transform.position = hit.point;
                scrubbingBrush.transform.rotation = Quaternion.LookRotation(hit.normal);
            }
            else if(bathPhase == BathPhase.Rinsing)
            {
                // Rinsing drains the same counter back toward zero, and BathRoutine waits for it
                // to reach zero.
                scrubbingRinsingSeconds -= Time.deltaTime;  

                showRinse = true;
                rinsingStream.transform.LookAt(hit.point);
                rinsingHitArea.transform.position = hit.point;
            }

            //Update the meter
            cleanMeter.value = scrubbingRinsingSeconds / requiredNumberOfScrubbingSeconds;

            selectedAnimal.ScrubbingBody(hit);
            // The rinsing flag picks the shorter particle lifetime.
            selectedAnimal.SetBubblesIntensity(cleanMeter.value, hit.point, (bathPhase == BathPhase.Rinsing));
        }
        // These sit outside the check, so the brush and stream are hidden on any move that is not
        // over the animal.
        scrubbingBrush.SetActive(showBrush);

        rinsingStream.SetActive(showRinse);
        rinsingHitArea.SetActive(showRinse);
    }

    void HandleOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        // Also called directly by BathRoutine with placeholder arguments to force everything off.
        scrubbingAnimal = false;

        selectedAnimal.StopScrubbing();
        scrubbingBrush.SetActive(false);

        rinsingStream.SetActive(false);
        rinsingHitArea.SetActive(false);
    }

    #endregion
}
