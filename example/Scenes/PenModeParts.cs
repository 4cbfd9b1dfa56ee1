// The pen's world: the VR camera rig, one PenParent per animal (its small and large pens with
// their walk points, bed, quests and tappables, and the animal, mate and baby), the release scene
// and the bath with its camera and animals.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public static partial class PenMode
{
	/// <summary>VR (off until VR is chosen): the Pivot, placed at Start, with the VR camera.</summary>
	static PenVRController VR()
	{
		GameObject go = Build.Obj("VR");
		PenVRController vr = go.Add<PenVRController>(v => { v.rotateSpeed = 30f; v.zoomSpeed = 0.05f; v.cameraMoveSpeed = 10f; v.cameraScaleSpeed = 2f; });
		vr.startPosition = Build.Obj("Start", go.transform).transform;
		vr.cameraPivot = Build.Obj("Pivot", go.transform).transform;
		vr.VRCamera = Build.WorldCamera("Camera", Vector3.zero);
		vr.VRCamera.transform.SetParent(vr.cameraPivot, false);
		vr.VRCamera.cullingMask &= ~(1 << BathLayer);
		go.SetActive(false);
		return vr;
	}

	/// <summary>
	/// Pens/ANIMAL (off until chosen): the Small and Large (off) pens, the animal (its FoodSpot and
	/// the BabySpot that the baby follows), Mate (with its MateCam), Baby, and the Plate with three
	/// foods that the FoodSpot receives.
	/// </summary>
	static PenParent PenParent(Transform pens, string a, PenModeController pen, PenReleaseAnimation release)
	{
		GameObject go = Build.Obj(a, pens);
		PenParent p = go.Add<PenParent>(x => { x.creatureType = Creature(a); x.releaseAnimation = release; });
		p.smallPen = Pen(go.transform, "Small", 1f);
		p.largePen = Pen(go.transform, "Large", 1.5f);
		p.largePen.gameObject.SetActive(false);
		p.animal = Animal(go.transform, a, a, pen);
		p.animal.foodPosition = Point(p.animal.transform, "FoodSpot", 0f, 1f);
		Transform plate = Build.Obj("Plate", go.transform).transform;
		p.animal.foodObjects = Enumerable.Range(0, 3).Select(i => Build.Obj("Food" + i, plate).Off()).ToArray();
		p.animal.foodParticles = Build.Obj("FoodParticles", plate).Off();
		p.animalMate = Animal(go.transform, a, "Mate", pen);
		p.animalMate.isMate = true;
		p.animalMate.mateCam = Build.Obj("MateCam", p.animalMate.transform, 0f, 1f).Off();
		p.animalMate.mateCam.Add<Camera>();
		p.animalBaby = Animal(go.transform, a, "Baby", pen);
		p.animalBaby.isBaby = true;
		p.animalBaby.babyFollowPosition = Point(p.animal.transform, "BabySpot", -1f, -1.5f);
		go.SetActive(false);
		return p;
	}

	/// <summary>An animal: collider, NavMeshAgent, clips, sounds and sleeping particles.</summary>
	static PenAnimal Animal(Transform parent, string creature, string name, PenModeController pen)
	{
		GameObject go = Creatures.Animal(name);
		go.transform.SetParent(parent, false);
		Build.Box(go, 1.5f, 1.5f, 1.5f);
		go.Add<NavMeshAgent>();
		return go.Add<PenAnimal>(x =>
		{
			x.creatureType = Creature(creature);
			x.penController = pen;
			x.isCarnivore = creature == "Lion";
			x.moveSpeed = 5f;
			x.walkAnim = "walk";
			x.roarAnim = "roar";
			x.attackAnim = "attack";
			x.eatAnim = "eat";
			x.sleepingAnim = "sleep";
			x.idleAnims = new[] { "idle_1", "idle_2", "idle_3" };
			x.roarSound = Build.Clip(creature + " roar");
			x.attackSound = Build.Clip(creature + " attack");
			x.eatSound = Build.Clip(creature + " eat");
			x.sleepingParticles = Build.Obj("SleepingParticles", go.transform).Add<ParticleSystem>().gameObject;
		});
	}

	/// <summary>A sound that waits to be played.</summary>
	static void Sound(GameObject go, string clip, float length)
	{
		go.Add<AudioSource>(a => { a.clip = Build.Clip(clip, length); a.playOnAwake = false; });
	}

	static Transform Point(Transform parent, string name, float x, float z)
	{
		return Build.Obj(name, parent, x, 0f, z).transform;
	}

	/// <summary>A visible object on the ground, with a collider to tap when it has a size.</summary>
	static GameObject Thing(Transform parent, string name, float x, float z, float size = 0f)
	{
		GameObject go = Build.Obj(name, parent, x, 0f, z);
		Build.Mesh(go);
		if (size > 0f) Build.Box(go, size, size, size);
		return go;
	}

	/// <summary>
	/// A pen of size k: four walk points, the bed (SleepingCollider) with its particles, the
	/// WakePoint, Quest0 .. Quest5 and the tappables: EasterEgg, Ball and Goal, Maestro (its music)
	/// and Trampoline (awards Stunt Double).
	/// </summary>
	static PenController Pen(Transform parent, string name, float k)
	{
		GameObject go = Build.Obj(name, parent);
		PenController pc = go.Add<PenController>();
		Transform t = go.transform;
		pc.walkPOIs = new List<Transform> { Point(t, "Walk0", -3f * k, 2f * k), Point(t, "Walk1", 3f * k, 2f * k), Point(t, "Walk2", -3f * k, -2f * k), Point(t, "Walk3", 3f * k, -2f * k) };
		GameObject bed = Thing(t, "SleepingCollider", 3f * k, 3f * k, 1.5f);
		pc.sleepingPosition = bed.transform;
		pc.sleepingParticles = Build.Obj("SleepingParticles", bed.transform).Add<ParticleSystem>().gameObject;
		pc.wakePos = Point(t, "WakePoint", 1.5f * k, 1.5f * k);
		pc.quests = Enumerable.Range(0, 6).Select(i => Quest(t, i, k)).ToArray();
		Egg(t, k);
		GameObject goal = Thing(t, "Goal", 3.5f * k, -3f * k, 1f);
		GameObject ball = Thing(t, "Ball", k, -3f * k, 0.5f);
		// There is no floor here, so the ball floats; PenToy brings it back once it strays 25 away.
		ball.Add<Rigidbody>(r => r.useGravity = false);
		ball.Add<AudioSource>();
		ball.Add<PenToy>();
		ball.Add<EasterEggBall>(b =>
		{
			b.touchSound = Build.Clip("ball kick");
			b.cheerSound = Build.Clip("cheer");
			b.goalSound = Build.Clip("goal");
			b.targetGoal = goal;
			b.lerpAnimation = true;
			b.resetBallPosition = Point(t, "BallSpot", k, -3f * k);
		});
		GameObject maestro = Thing(t, "Maestro", -3.5f * k, -3f * k, 1f);
		Sound(maestro, "maestro music", 3f);
		maestro.Add<PenMaestroCollider>();
		Thing(t, "Trampoline", 3.5f * k, 0f, 1f).Add<PenAwardMedalOnTap>(m => m.awardedMedal = PenMedals.MedalList.StuntDouble);
		return pc;
	}

	/// <summary>What each quest switches on (off until the quest) and, for the repairs, off.</summary>
	static readonly string[][] questObjects = { new string[0], new[] { "Sick" }, new[] { "Hurt" }, new[] { "BrokenToy", "Toy" }, new[] { "BrokenCamera", "Camera" }, new[] { "BrokenFence", "Fence" } };

	/// <summary>
	/// QuestN, whose questID is N: quest 0 spawns Poop, Rock (three taps) and Flies (following the
	/// animal), each leaving a Sparkle; quests 1 and 2 show the sick or hurt sign; quests 3 to 5
	/// swap the toy, camera or fence for its broken form.
	/// </summary>
	static PenQuestObject Quest(Transform pen, int id, float k)
	{
		GameObject go = Build.Obj("Quest" + id, pen);
		PenQuestObject q = go.Add<PenQuestObject>(x => x.questID = id);
		string[] things = questObjects[id];
		if (things.Length > 0) q.toggleObjectsOn = new[] { Thing(go.transform, things[0], (id - 3) * 1.5f * k, -4.5f * k).Off() };
		if (things.Length > 1) q.toggleObjectsOff = new[] { Thing(go.transform, things[1], (id - 3) * 1.5f * k, -4.5f * k) };
		if (id > 0) return q;
		GameObject sparkle = Build.Obj("Sparkle", go.transform).Off();
		sparkle.Add<ParticleSystem>();
		q.spawnPrefabs = new[] { Tappable(go, "Poop", -2f * k, -k, 1, false, sparkle), Tappable(go, "Rock", 0f, -2f * k, 3, false, sparkle), Tappable(go, "Flies", 0f, 0f, 1, true, sparkle) };
		return q;
	}

	/// <summary>A tappable template (off: only its copies are tapped); one that follows the animal buzzes over it.</summary>
	static GameObject Tappable(GameObject quest, string name, float x, float z, int taps, bool follow, GameObject particle)
	{
		GameObject go = Thing(quest.transform, name, x, z, 1f);
		if (follow) go.GetComponent<BoxCollider>().center = Vector3.up * 1.5f;
		go.Add<PenQuestTappable>(p =>
		{
			p.timesToTap = taps;
			p.followAnimal = follow;
			p.tappedParticle = particle;
			p.tappedSound = Build.Clip("tapped");
			p.multiTapSound = Build.Clip("multi tap");
		});
		return go.Off();
	}

	/// <summary>
	/// EasterEgg: asks first (EasterEggDance); its Dance clip (3 s) triggers its nodes: Show on and
	/// Idle off, a song, Confetti copies, the Fountain's particles on, the Bird's clip.
	/// </summary>
	static void Egg(Transform pen, float k)
	{
		GameObject go = Thing(pen, "EasterEgg", -3.5f * k, 0f, 1f);
		go.Add<Animation>().AddClip(new AnimationClip { name = "Dance", length = 3f }, "Dance");
		Transform t = go.transform;
		GameObject bird = Build.Obj("Bird", t);
		bird.Add<Animation>();
		go.Add<PenEasterEgg>(e =>
		{
			e.anim_Main = "Dance";
			e.easterEggID = "EasterEggDance";
			e.easterEggParticles = Build.Obj("Sparkles", t);
			e.animationNodes = new[]
			{
				new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.ObjectOnOff, toggleObjectsOn = new[] { Build.Obj("Show", t).Off() }, toggleObjectsOff = new[] { Build.Obj("Idle", t) } },
				new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.PlaySound, sound = Build.Clip("egg song", 2f) },
				new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.SpawnParticles, particles = Build.Obj("Confetti", t).Off() },
				new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.ToggleParticles, particlesToToggle = new[] { Build.Obj("Fountain", t).Add<ParticleSystem>() }, toggleParticlesOn = true },
				new PenEasterEggAnimNode { nodeType = PenEasterEggAnimNode.NodeType.PlayAnim, animObject = bird, animToPlay = "fly" },
			};
		});
	}

	/// <summary>
	/// Release (off until a release): its Scene with the Gate (its clip opens the doors), the
	/// start, gate and outside points, and a set per animal: the animal, Mate and Baby.
	/// </summary>
	static PenReleaseAnimation Release(PenModeController pen, GameObject regular, GameObject releaseGUI)
	{
		GameObject go = Build.Obj("Release", null, 0f, 0f, 30f);
		Sound(go, "release cheer", 2f);
		PenReleaseAnimation r = go.Add<PenReleaseAnimation>(x => { x.penController = pen; x.regularGUI = regular; x.releaseGUI = releaseGUI; x.walkTime = 2f; x.runTime = 2f; });
		Transform scene = (r.releaseAnimToggle = Build.Obj("Scene", go.transform)).transform;
		r.gateAnimation = Build.Obj("Gate", scene, 0f, 0f, 5f);
		r.gateAnimation.Add<Animation>(a => a.clip = new AnimationClip { name = "open" });
		r.gateDoors = new[] { Build.Obj("LeftDoor", r.gateAnimation.transform, -1f).transform, Build.Obj("RightDoor", r.gateAnimation.transform, 1f).transform };
		r.startPosition_Main = Point(scene, "MainStart", 0f, 0f);
		r.walkToPosition_InsideGate_Main = Point(scene, "InsideGate", 0f, 4f);
		r.walkToPosition_OutsideGate_Main = Point(scene, "OutsideGate", 0f, 12f);
		r.startPosition_Mate = Point(scene, "MateStart", 2f, 0f);
		r.startPosition_Baby = Point(scene, "BabyStart", -2f, 0f);
		r.walkToPosition_OutsideGate_Mate = Point(scene, "MateOutside", 2f, 12f);
		r.animalSets = animals.Select(a =>
		{
			Transform set = Build.Obj(a, scene).transform;
			return new PenReleaseAnimationAnimals { name = a, creatureType = Creature(a), animal_Main = Runner(set, a, a + " roar"), animal_Mate = Runner(set, "Mate", null), animal_Baby = Runner(set, "Baby", null) };
		}).ToArray();
		go.SetActive(false);
		return r;
	}

	/// <summary>A released animal (off until the release), roaring with the given sound.</summary>
	static GameObject Runner(Transform set, string name, string roar)
	{
		GameObject go = Creatures.Animal(name);
		go.transform.SetParent(set, false);
		if (roar != null) go.GetComponent<AudioSource>().clip = Build.Clip(roar);
		return go.Off();
	}

	/// <summary>
	/// Bath (its clean sound) far from the pen on its own layer; its Scene (off until a bath) holds
	/// the Camera, Brush, rinse Stream and HitArea, CleanParticles and a bath animal per creature
	/// (Body and Head colliders, Soap bubbles). The bath GUI holds the Scrub, Rinse and Clean
	/// messages, the Meter, the scrub and rinse icons and the tutorial Finger over the animal.
	/// </summary>
	static PenBathController Bath(PenModeController pen, GameObject regular, GameObject gui)
	{
		GameObject go = Build.Obj("Bath", null, -1000f);
		go.layer = BathLayer;
		Sound(go, "clean", 1f);
		PenBathController b = go.Add<PenBathController>(x => { x.penController = pen; x.regularGUI = regular; x.bathGUI = gui; });
		Transform scene = (b.bathScene = Build.Obj("Scene", go.transform)).transform;
		b.bathCam = Build.WorldCamera("Camera", Vector3.zero, false);
		b.bathCam.transform.SetParent(scene, false);
		b.bathCam.transform.localPosition = new Vector3(0f, 0f, -5f);
		b.bathCam.cullingMask = 1 << BathLayer;
		b.bathCam.gameObject.Add<PenBathCamera>(c => c.myCamera = b.bathCam);
		b.scrubbingBrush = Build.Obj("Brush", scene).Off();
		b.rinsingStream = Build.Obj("Stream", scene).Off();
		b.rinsingHitArea = Build.Obj("HitArea", scene).Off();
		b.cleanParticles = Build.Obj("CleanParticles", scene).Off();
		b.animals = animals.Select(a => BathAnimal(scene, a)).ToArray();
		b.scrubMessage = Build.Text(gui.transform, "Scrub", "BathScrub", 0f, 300f).gameObject.Off();
		b.rinseMessage = Build.Text(gui.transform, "Rinse", "BathRinse", 0f, 300f).gameObject.Off();
		b.cleanMessage = Build.Text(gui.transform, "Clean", "BathClean", 0f, 300f).gameObject.Off();
		b.cleanMeter = Build.Slider(gui.transform, "Meter", 0f, null, null, 0f, 400f);
		b.scrubIcon = Build.Obj("ScrubIcon", gui.transform, -300f, 400f);
		b.rinseIcon = Build.Obj("RinseIcon", gui.transform, 300f, 400f).Off();
		b.tutorialFinger = Build.Obj("Finger", gui.transform).Off();
		b.bathScene.SetActive(false);
		return b;
	}

	static PenBathAnimal BathAnimal(Transform scene, string a)
	{
		GameObject go = Creatures.Animal(a);
		go.layer = BathLayer;
		go.transform.SetParent(scene, false);
		ParticleSystem soap = Build.Obj("Soap", go.transform).Add<ParticleSystem>();
		Build.Obj("Bubbles", soap.transform).Add<ParticleSystem>();
		return go.Add<PenBathAnimal>(x =>
		{
			x.myCreature = Creature(a);
			x.soapParticles = soap;
			x.bodyCollider = Build.Box(Build.Obj("Body", go.transform), 2f, 1f, 1f);
			x.headCollider = Build.Box(Build.Obj("Head", go.transform, 1.3f, 0.5f), 0.6f, 0.6f, 0.6f);
		});
	}
}
