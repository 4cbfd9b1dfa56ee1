/*
 * Controls one pen animal as a small state machine over AnimalState. Coroutines choose actions:
 * random walks and roars for mates, following a point for babies, and the bed-and-wake cycle for
 * the main animal. LateUpdate steers the main animal from the joystick and picks the animation for
 * the current state, while outside code calls FeedAnimal, BatheAnimal, Roar and Attack. Movement
 * runs on a NavMeshAgent, and points come from the PenController given to SetPen, which must be
 * set before any coroutine reads myPen. SetState reports every change to the quest controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class PenAnimal : MonoBehaviour
{
	public enum AnimalState
	{
		Idle,
		Walking,
		Eating,
		Bathing,
		Sleeping,
		Roar,
		Attack,
		JoystickWalking
	}

	public bool isMate = false;
	public bool isCarnivore = false;
	public bool isBaby = false;
	public Transform babyFollowPosition;
	public GameObject mateCam;
	public int foodGroup = 0;
	public AnimalState currentState;
	public PenModeController.SelectedPenCreature creatureType;
	public PenModeController penController;

	/// <summary>
	/// This flag is static, so it is shared by all animals. It is true from the start of any
	/// feeding routine until that animal returns to idle.
	/// </summary>
	public static bool penAnimalEating = false;


	public float moveSpeed = 1f;
	public float turnSpeed = 4f;
	Animation animalAnim;
	float idleChanger = 3f;
	public string walkAnim;
	public string roarAnim;
	public string attackAnim;
	public string eatAnim;
	public string sleepingAnim;
	public string[] idleAnims;

	public AudioClip roarSound;
	public AudioClip attackSound;
	public AudioClip eatSound;
	
	public GameObject[] foodObjects;
	public GameObject foodParticles;
	public Transform foodPosition;
	public GameObject sleepingParticles;

	NavMeshAgent myAgent;

	PenController myPen;

	void Awake()
	{
		animalAnim = GetComponentInChildren<Animation>();
		myAgent = GetComponent<NavMeshAgent>();
		sleepingParticles.GetComponent<ParticleSystem>().enableEmission = false;
	}

	void OnEnable()
	{
		if(isMate)
		{
			mateCam.SetActive(false);
			StartCoroutine(AnimalAI());
		}

		if(isBaby)
		{
			StartCoroutine(BabyAI());
		}

		// Disabling the object stopped its coroutines, so a main animal re-enabled while sleeping
		// restarts its walk from bed to the wake point.
		if(myPen != null && sleeping && !isMate && !isBaby)
		{
			StartCoroutine(WakeUp());
		}
	}

	public void ToggleMateVision(bool _on)
	{
		mateCam.SetActive(_on);
	}

	public void SetPen(PenController _pen)
	{
		myPen = _pen;

		// A main animal starts each pen assignment by walking out of bed. Mates and babies get
		// their behaviour from OnEnable instead.
		if(!isMate && !isBaby)
		{
			sleeping = true;
			StartCoroutine(WakeUp());
		}
	}

	IEnumerator AnimalAI()
	{
		yield return new WaitForSeconds(1f);
		float newActionTime = 0f;
		
		while(true)
		{
			while(currentState == AnimalState.Walking)
			{
				yield return 0;
			}
			
			newActionTime -= Time.deltaTime;
			
			if(newActionTime < 0f)
			{
				//Work out a random action
				int action = Random.Range(0, 4);
				
				if(action <= 1)
				{
					WalkToPosition(myPen.walkPOIs[Random.Range(0, myPen.walkPOIs.Count)].position);
				}
				else if(action == 3)
				{
					Roar();
				}

				newActionTime = Random.Range(5f,10f);
			}
			
			yield return 0;
		}
	}
	
	IEnumerator BabyAI()
	{
		yield return new WaitForSeconds(1f);
		float newActionTime = 0f;
		
		while(true)
		{
			newActionTime -= Time.deltaTime;
			
			if(newActionTime < 0f)
			{
				// The baby only re-paths when it is more than 2 units away, checked every 0.25 to
				// 1 seconds, so it trails behind rather than chasing every small move.
				if(Vector3.Distance(transform.position, babyFollowPosition.position) > 2)
					WalkToPosition(babyFollowPosition.position);

				newActionTime = Random.Range(0.25f,1f);
			}
			
			yield return 0;
		}
	}

	public void WarpToPosition(Vector3 _pos, bool setIdle = false)
	{
		myAgent.Warp(_pos);
		if(setIdle) SetState(AnimalState.Idle);
	}

	public void WalkToPosition(Vector3 _pos)
	{
		// Walk requests cannot interrupt eating or bathing. WalkTo skips this check, so the sleep
		// and wake walks always run.
		if(currentState == AnimalState.Eating || currentState == AnimalState.Bathing) return;

		WalkTo(_pos);
	}

	void WalkTo(Vector3 _pos)
	{
		SetState(AnimalState.Walking);
		myAgent.destination = _pos;
		myAgent.isStopped = false;
	}

	void OnTriggerEnter(Collider _col)
	{
		if(_col.name == "SleepingCollider")
		{
			GoToSleep();
		}
	}

	public void Roar()
	{
		if(currentState == AnimalState.Eating || currentState == AnimalState.Bathing || sleeping) 
		{
			return;
		}

		if(PenReleaseAnimation.releasingAnimal) return;

		if(!isMate && !isBaby)
		{
			penController.medalController.ProgressAchievement(PenMedals.MedalList.StuntDouble, 0);
        }

		PlayAnimAndSound(roarAnim, roarSound, AnimalState.Roar);
	}

	public void Attack()
	{
		if(currentState == AnimalState.Eating || currentState == AnimalState.Bathing || sleeping) 
		{
			return;
		}

		if(PenReleaseAnimation.releasingAnimal) return;

		if(!isMate && !isBaby)
		{
			penController.medalController.ProgressAchievement(PenMedals.MedalList.StuntDouble, 0);
		}

		PlayAnimAndSound(attackAnim, attackSound, AnimalState.Attack);
	}

	public void SetIdle()
	{
		SetState(AnimalState.Idle);
	}

	public void GoToSleep()
	{
		// sleeping stays true from the start of HeadToBead until WakeUp finishes, so a second
		// trigger on the way to bed or back is ignored.
		if(currentState == AnimalState.Sleeping || sleeping) return;

		sleepRoutine = StartCoroutine(HeadToBead());
	}

	Coroutine sleepRoutine;

	bool sleeping;

	IEnumerator HeadToBead()
	{
		sleeping = true;

		WalkTo(myPen.sleepingPosition.position);
		while(currentState == AnimalState.Walking)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(0.25f);

		penController.medalController.ProgressAchievement(PenMedals.MedalList.SweetDreams, 0f);

		SetState(AnimalState.Sleeping);
		
		//Wait for joystick to be used

		while(!Joystick.inUse && currentState != AnimalState.Attack)
		{
			yield return 0;
		}

		yield return StartCoroutine(WakeUp());
	}

	IEnumerator WakeUp()
	{
		// The warp to the bed means the walk to the wake point starts from the same place after
		// sleep and after SetPen.
		WarpToPosition(myPen.sleepingPosition.position);
		WalkTo(myPen.wakePos.position);

		while(currentState == AnimalState.Walking)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(0.25f);

		sleeping = false;
	}

	public void BatheAnimal(int _soapGrade)
	{
		float newCleanlinessValue = PenAnimalStats.GetCleanlinessValue(creatureType);
		
		// Soap grade 0 adds 0.1, grade 1 adds 0.3, and any other grade fills to 1. For example,
		// 0.85 with grade 1 gives 1.15, which the clamp brings to 1.
		if(_soapGrade == 0)
			newCleanlinessValue += 0.1f;
		else if(_soapGrade == 1)
			newCleanlinessValue += 0.3f;
		else
			newCleanlinessValue = 1;
		
		newCleanlinessValue = Mathf.Clamp01(newCleanlinessValue);

		
		// Happiness is tweened only after saving because GetHappinessValue reads the saved
		// cleanliness.
		PenModeGUI.i.TweenStatsBar(PenModeGUI.i.stats_Clean, newCleanlinessValue, 1f);
		PenAnimalStats.SetNewCleanlinessLevel(creatureType, newCleanlinessValue);
		PenModeGUI.i.TweenStatsBar(PenModeGUI.i.stats_Happy, PenAnimalStats.GetHappinessValue(creatureType), 1f);

		
		SetState(AnimalState.Bathing);
		
		Debug.Log("Bath");

		penController.bathController.EnterBath(creatureType);
	}

	Coroutine eatRoutine;
	public void FeedAnimal(int _foodGrade)
	{
		eatRoutine = StartCoroutine(FeedAnimalRoutine(_foodGrade));
	}
	
	IEnumerator FeedAnimalRoutine(int _foodGrade)
	{
		penAnimalEating = true;
        
		SetState(AnimalState.Eating);
		
		GameObject selectedFood = foodObjects[_foodGrade];
		
		foreach(GameObject food in foodObjects)
		{
			food.SetActive(food == selectedFood);
		}
		
		selectedFood.transform.parent.position = foodPosition.position;
		
		
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = eatSound;
		GetComponent<AudioSource>().Play();
		
		animalAnim.Play(eatAnim);

        var oldVal = PenAnimalStats.GetHungerValue(creatureType);
        

		// The medal test uses hunger from before this meal: the best food given at 0.05 or less.
		if (oldVal <= .05f && _foodGrade == 2)
		{
			penController.medalController.ProgressAchievement(PenMedals.MedalList.AFullPlate, 0f);
        }

        if (_foodGrade == 0)
			oldVal += 0.1f;
		else if (_foodGrade == 1)
			oldVal += 0.3f;
		else
			oldVal = 1;
		
		oldVal = Mathf.Clamp01(oldVal);
		
		PenModeGUI.i.TweenStatsBar(PenModeGUI.i.stats_Hunger, oldVal, 1f);
		PenAnimalStats.SetNewHungerLevel(creatureType, oldVal);
		PenModeGUI.i.TweenStatsBar(PenModeGUI.i.stats_Happy, PenAnimalStats.GetHappinessValue(creatureType), 1f);
		

		// After the stats update, the routine waits 0.25 s, shows particles for 0.25 s, hides the
		// food, then waits 0.5 s before going idle and clearing penAnimalEating.
		yield return new WaitForSeconds(0.25f);
		
		//play effects
		foodParticles.SetActive(true);
		
		yield return new WaitForSeconds(0.25f);
		foodParticles.SetActive(false);
		selectedFood.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		SetIdle();
		
		penAnimalEating = false;
	}


	void SetState(AnimalState _newState)
	{
		// A repeated state is dropped, so the quest controller hears each change once.
		if(currentState == _newState) return;

		currentState = _newState;

		penController.questcontroller.EnterState(_newState);
	}

	bool playingIdle
	{
		get
		{
			foreach(string idleName in idleAnims)
			{
				if(animalAnim.IsPlaying(idleName)) return true;
			}

			return false;
		}
	}

	void LateUpdate()
	{
		if(!isMate && !isBaby)
		{
			if(Joystick.inUse)
			{
				if(currentState != AnimalState.Eating && currentState != AnimalState.Bathing && !sleeping)
				{
					Camera cam = Camera.main;

					if(PenModeController.interactionType == PenModeController.InteractionType.VR)
					{
						cam = penController.vrController.VRCamera;
					}

					// Camera forward is flattened onto the ground and (z, 0, -x) turns it 90
					// degrees to the right, and the dPad blends the two. For example, a camera
					// facing +z gives right = (1, 0, 0), so dPad (1, 0) steers along +x.
					Vector3 forward = cam.transform.TransformDirection(Vector3.forward);
					forward.y = 0;
					forward = forward.normalized;
					Vector3 right = new Vector3 (forward.z, 0, -forward.x);
					Vector3 targetDirection = ((Joystick.dPadDirection.x * right) + (Joystick.dPadDirection.y * forward));
					transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, targetDirection, turnSpeed, turnSpeed));
					
					// When movement is restricted, the animal still turns and enters
					// JoystickWalking but stays where it is.
					if(!PenQuestController.restrictMovement)
					{
						myAgent.isStopped = true;
						myAgent.Move(targetDirection * moveSpeed * Time.deltaTime);	
					}
					SetState(AnimalState.JoystickWalking);
				}
			}
			else if(currentState == AnimalState.JoystickWalking)
			{
				// This assignment bypasses SetState, so the quest controller is not told about
				// this return to idle.
				currentState = AnimalState.Idle;
			}
		}

		if(currentState == AnimalState.JoystickWalking)
		{
			if(!animalAnim.IsPlaying(walkAnim))
			{
				animalAnim.CrossFade(walkAnim);
			}
		}
		else if(currentState == AnimalState.Idle)
		{
			idleChanger -= Time.deltaTime;
			if(!playingIdle || idleChanger < 0)
			{
				animalAnim.CrossFade(idleAnims[Random.Range(0,idleAnims.Length)]);
				idleChanger = Random.Range(1f,4f);	
			}
		}
		else if(currentState == AnimalState.Attack || currentState == AnimalState.Roar)
		{
			if(!animalAnim.IsPlaying(attackAnim) && !animalAnim.IsPlaying(roarAnim))
			{
				SetIdle();
			}
		}
		else if(currentState == AnimalState.Sleeping)
		{
			if(!animalAnim.IsPlaying(sleepingAnim))
			{
				animalAnim.CrossFade(sleepingAnim);
			}
		}
		else if(currentState == AnimalState.Walking)
		{
			if(!animalAnim.IsPlaying(walkAnim))
			{
				animalAnim.CrossFade(walkAnim);
			}
			
			// An invalid path alone does not end the walk. The animal must also be within 0.5 of
			// its destination to go idle.
			if(myAgent.remainingDistance < 0.5f || myAgent.pathStatus == NavMeshPathStatus.PathInvalid)
			{
				if(Vector3.Distance(myAgent.destination,transform.position) < 0.5f)
				{
					SetIdle();
				}
			}
		}
		else if(currentState == AnimalState.Bathing)
		{
			SetIdle();
		}
		
		sleepingParticles.SetActive(currentState == AnimalState.Sleeping);
	}

	void PlayAnimAndSound(string _animName, AudioClip _audio, AnimalState _state)
	{
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = _audio;
		GetComponent<AudioSource>().Play();

		animalAnim.Play(_animName);
		SetState(_state);
	}
}
