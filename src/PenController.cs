/*
 * Manages one animal pen. OnEnable registers the pen as the static activePen and subscribes to
 * taps. Activate binds the main animal, mate and baby, shows the mate and baby only when
 * PenAnimalStats says they were added, and registers the pen with the quest controller. A tap is
 * ignored if it hits UI; otherwise a world raycast hands it to sleep, easter egg, quest, medal,
 * maestro or animal handlers. The mate, baby, upgrade and release methods update the stats, then
 * refresh the visuals or hand off to PenParent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PenController : MonoBehaviour 
{
    #region Public Variables

    /// <summary>
    /// Set on enable and cleared on disable only while it still points here, so disabling an older
    /// pen cannot clear a newer one.
    /// </summary>
    public static PenController activePen;

    public PenModeController penModeController;

    //Animals
    public PenAnimal myAnimal;
    public PenAnimal myAnimalMate;
    public PenAnimal myAnimalBaby;
    public Transform mainAnimalStartPosition;
    public Transform[] animalStartPositions;

    //Quests
    public PenQuestObject[] quests;

    //Sleeping Stuff
    public Transform sleepingPosition;
    public Transform wakePos;
    public GameObject sleepingParticles;

    public List<Transform> walkPOIs;

    public Camera uiCam;

	#endregion

	#region Public Methods

    void OnEnable()
    {
        activePen = this;
        // Cached from the singleton on every enable, overwriting any Inspector value.
        penModeController = PenModeController.i;

        // Taken from UICamera on every enable; CheckUI raycasts through it.
        uiCam = UICamera.mainCamera;

        //Tap
        FingerGestures.OnTap += HandleOnTap;
    }

    public void Activate(PenAnimal _animal, PenAnimal _animalMate, PenAnimal _animalBaby)
    {
        myAnimal = _animal;
        myAnimalMate = _animalMate;
        myAnimalBaby = _animalBaby;

        // Only the main animal is forced on; the status checks below decide whether the mate and
        // baby appear.
        myAnimal.gameObject.SetActive(true);
        myAnimal.SetPen(this);
        myAnimalMate.SetPen(this);
        myAnimalBaby.SetPen(this);

        CheckMateStatus();
        CheckBabyStatus();

        //Activate Quest Stuff
        penModeController.questcontroller.ActivatePen(this);
    }

    void OnDisable()
    {
        //Tap
        FingerGestures.OnTap -= HandleOnTap;

        // Guards against clearing a different pen that became active later.
        if(activePen == this)
            activePen = null;
    }

    void CheckMateStatus()
    {
        // Hidden first, so the mate stays hidden when no mate has been added.
        myAnimalMate.gameObject.SetActive(false);

        //If we have a mate for the animal
        if(PenAnimalStats.MateAdded(myAnimal.creatureType))
        {
            myAnimalMate.gameObject.SetActive(true);

            // The mate is placed at a random walk point, so walkPOIs must hold at least one entry.
            myAnimalMate.WarpToPosition(walkPOIs[Random.Range(0, walkPOIs.Count)].position, false);
        }
    }

    void CheckBabyStatus()
    {
        myAnimalBaby.gameObject.SetActive(false);

        //If we have a baby for the animal
        if(PenAnimalStats.BabyAdded(myAnimal.creatureType))
        {
            myAnimalBaby.gameObject.SetActive(true);

            // The baby starts at its own follow position rather than at a walk point.
            myAnimalBaby.WarpToPosition(myAnimalBaby.babyFollowPosition.position, false);
        }
    }

    #endregion

    #region Private Methods

    void Update()
    {
        // Mirrors the main animal's sleeping particles every frame.
        sleepingParticles.SetActive(myAnimal.sleepingParticles.activeSelf);
    }

    void HandleOnTap(Vector2 fingerPos)
    {
        //Not interactable during release animation
        if(PenReleaseAnimation.releasingAnimal)
            return;

        // Any tap that hits UI is kept from reaching the world.
        if(CheckUI())
            return;

        RaycastHit hit;
        Camera rayCam = Camera.main;
        // In VR the ray comes from the VR camera instead of Camera.main.
        if(PenModeController.interactionType == PenModeController.InteractionType.VR)
            rayCam = penModeController.vrController.VRCamera;

        if(Physics.Raycast(rayCam.ScreenPointToRay(Input.mousePosition), out hit))
        {
            //Sleeping
            if(hit.collider.name == "SleepingCollider")
            {
                // A hit is matched to the sleeping collider by its object name, and the return
                // skips every other check.
                myAnimal.GoToSleep();
                return;
            }
            //Easter Egg
            if(hit.collider.GetComponent<PenEasterEgg>())
            {
                //Pass the control to the easter egg so it can play the animation on user confirm
                PenEasterEgg e = hit.collider.GetComponent<PenEasterEgg>();
                // The prompt receives the egg's OnClick as a callback, so the animation plays only
                // after the user confirms.
                PenEasterEggPrompt.i.PromptEasterEgg(e.OnClick, e.easterEggID);
            }
            if(hit.collider.GetComponent<EasterEggBall>())
            {
                hit.collider.GetComponent<EasterEggBall>().OnClick();
            }
            //Quest Objects
            if(hit.collider.GetComponent<PenQuestTappable>())
            {
                // The easter egg checks above are separate ifs, but from here on it is an else
                // chain. The first matching component wins, in this order: quest object, medal,
                // maestro, animal.
                hit.collider.GetComponent<PenQuestTappable>().TapQuestObject(hit.point);
            }
            else if(hit.collider.GetComponent<PenAwardMedalOnTap>())
            {
                hit.collider.GetComponent<PenAwardMedalOnTap>().OnClick();
            }
            else if(hit.collider.GetComponent<PenMaestroCollider>())
            {
                hit.collider.GetComponent<PenMaestroCollider>().OnClick();
            }
            //Animal
            else if(hit.collider.GetComponent<PenAnimal>())
            {
                // Tapping any animal, the mate included, calls Attack.
                hit.collider.GetComponent<PenAnimal>().Attack();

                //Trigger mate vision
                if(hit.collider.GetComponent<PenAnimal>().isMate)
                {
                    // Mate vision turns on only for a mate, and only in VR.
                    if(PenModeController.interactionType == PenModeController.InteractionType.VR)
                        penModeController.MateVisionOn();
                }
            }
        }
    }

    public void AddMate()
    {
        // The stats are written first, so CheckMateStatus reads the new value.
        PenAnimalStats.AddMate(myAnimal.creatureType);
        CheckMateStatus();
    }

    public void AddBaby()
    {
        PenAnimalStats.AddBaby(myAnimal.creatureType);
        CheckBabyStatus();
    }

    public void UpgradePen()
    {
        // The stats are upgraded before PenParent is told, so the parent can read the new level.
        PenAnimalStats.UpgradeCreaturePen(myAnimal.creatureType);
        transform.parent.GetComponent<PenParent>().UpgradePen();
    }

    /// <summary>
    /// Release Logic
    /// </summary>
    public void FundRelease()
    {
        //Check if the baby was added
        bool babyAdded = PenAnimalStats.BabyAdded(myAnimal.creatureType);

        //Reset the mate and pen
        PenAnimalStats.ResetCreaturePenAndMate(myAnimal.creatureType);

        //Release
        PenPlayerStats.ReleaseAnimal(myAnimal.creatureType);

        //Reset myself
        myAnimalMate.gameObject.SetActive(false);
        // babyAdded was read before the stats reset above, so PenParent is still told whether a
        // baby existed.
        myAnimalBaby.gameObject.SetActive(false);

        //Tell the parent to release
        transform.parent.GetComponent<PenParent>().FundRelease(babyAdded);
    }

    /// <summary>
    /// Animal work tools
    /// </summary>
    public void FeedAnimal(int _foodTier)
    {
        // Passes the tier straight to the main animal.
        myAnimal.FeedAnimal(_foodTier);
    }

    public void BatheAnimal(int _soapTier)
    {
        // Passes the tier straight to the main animal.
        myAnimal.BatheAnimal(_soapTier);
    }

    //Check its not touching a UI object
    bool CheckUI()
    {
        //Check against UI
        if(Physics.Raycast(uiCam.ScreenPointToRay(Input.mousePosition)))
            return true;

        // A hit on any collider from the UI camera counts as touching UI.
        return false;
    }

    #endregion
}
