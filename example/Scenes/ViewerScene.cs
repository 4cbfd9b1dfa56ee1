// The creature viewer that the book, toy and VR scenes share, with everything its code looks up, and
// the picture sharing prompt it uses. Its buttons reach its private methods by message
// (SendMessageOnClick), as NGUI's message buttons do. Its portrait layout mirrors its texts, and its
// drag and pinch tutorials move the creature by themselves.
using UnityEngine;

public static class ViewerScene
{
	/// <summary>UI/Viewer (inactive until a creature is chosen) and UI/PictureSharing.</summary>
	public static Viewer Create(Transform ui, TapMeBookMode bookMode)
	{
		GameObject go = Build.Obj("Viewer", ui);
		go.Add<AudioSource>();
		Viewer v = go.Add<Viewer>(x =>
		{
			x.showSkeletons = true;
			x.bookMode = bookMode;
			x.uiCam = ui.Find("Camera").GetComponent<Camera>();
			x.uir = ui.GetComponent<UIRoot>();
		});
		v.nameAudioSource = Build.Obj("NameAudio", go.transform).Add<AudioSource>();

		v.infoPanels = Build.Obj("InfoPanels", go.transform, 600f, 0f);
		Transform info = v.infoPanels.transform;
		v.nameLabel = Build.Label(info, "Name", "", 0f, 400f);
		v.audioButtons = new[] { Message(info, "Title", go, "OnSelectTitle", 200f, 400f) };
		v.descriptionHeaderLabel = Build.Label(info, "Header", "", 0f, 300f);
		v.descriptionLabel = Description(info, 100f);
		v.audioPlaybackButton = new[] { Message(info, "Voiceover", go, "OnPlayVoiceover", -200f, 400f) };
		v.modelBtnSprite = ModeButton(info, "Model", go, "OnSelectModel", -150f);
		v.sceneBtnSprite = ModeButton(info, "Scene", go, "OnSelectScene", 150f);
		v.modelBtnSprite_Vert = VerticalButton(info, "ModelVert", "Model", -150f);
		v.sceneBtnSprite_Vert = VerticalButton(info, "SceneVert", "Scene", 150f);
		v.videoBtnSprite = new[] { Message(info, "Video", go, "OnSelectVideo", 0f, -450f) };
		Build.Button(info, "Next", v, "NextViewer", 250f, -250f);
		Build.Button(info, "Last", v, "LastViewer", -250f, -250f);
		Message(info, "Zoom", go, "EnlargeZoom", 0f, -250f);
		GameObject labelsButton = Build.Toggle(info, "Labels", null, null, true, 0f, -150f).gameObject;
		labelsButton.Add<LabelToggleButton>();
		v.labelToggleButtons = new[] { labelsButton };
		v.toggle_Skeleton_ModelMode = Build.Toggle(info, "SkeletonModel", v, "ToggleSkeleton", false, -250f, -150f);
		v.toggle_Skeleton_ModelModeVertical = Build.Toggle(info, "SkeletonModelVert", v, "ToggleSkeleton", false, 250f, -150f);
		v.zoomToggleObjects = new[] { Build.Obj("ZoomHint", info) };

		v.bgPanel = Build.Obj("Background", go.transform);
		v.camPanel = Build.Obj("CamPanel", go.transform).Off();
		Transform cam = v.camPanel.transform;
		Message(cam, "ZoomOut", go, "ResetZoom", -800f, 450f);
		GameObject swap = Build.Button(cam, "CamSwap", v, "ToggleCamDirection", 800f, 450f);
		v.camSwapSprite = swap.GetComponent<UISprite>();
		v.recordButton = Build.Button(cam, "Record", v, "RecordGameplay", 800f, 300f);
		v.recordButtonEye = Build.Obj("Eye", v.recordButton.transform).Off();
		Message(cam, "Picture", go, "OnTakePicture", 800f, 150f);
		v.toggle_BeIt = ModeToggle(cam, "Toggle_BeIt", v, -200f);
		v.toggle_Model = ModeToggle(cam, "Toggle_Model", v, 0f);
		v.toggle_Skeleton = Build.Toggle(cam, "Toggle_Skeleton", v, "ToggleSkeleton", false, 200f, -450f);
		v.zoomToggleOnObjects = new[] { Build.Obj("BeItHint", cam) };
		v.zoomJoystick = Joystick(go.transform, "ZoomJoystick").gameObject;
		v.arrows = new GameObject[0];

		Message(go.transform, "Close", go, "OnCloseViewer", -850f, 450f);
		GameObject pivot = Build.Obj("Pivot", go.transform, 0f, 0f, 730f);
		pivot.Add<PositionByScreen>();
		Build.Box(pivot, 400f, 400f, 400f);
		// The placeholder's sound volume is the base that the voice-over ducks the creatures' sounds from.
		Build.Obj("Placeholder", pivot.transform).Add<AudioSource>();
		v.objectPivot = pivot.transform;
		v.joystickCreatureBottomLeft = Build.Obj("JoystickBottomLeft", go.transform, -600f, -300f).transform;
		v.joystickCreatureTopRight = Build.Obj("JoystickTopRight", go.transform, 600f, 300f).transform;

		// The portrait layout's texts (parked below the screen in landscape) mirror the viewer's.
		Transform vertical = Build.Obj("Vertical", info, -600f, -800f).transform;
		vertical.gameObject.Add<ViewerVerticalInfoPanel>(p =>
		{
			p.viewer = v;
			p.nameLabel = Build.Label(vertical, "Name", "", 0f, 200f);
			p.descriptionHeaderLabel = Build.Label(vertical, "Header", "", 0f, 100f);
			p.descriptionLabel = Description(vertical, 0f);
			p.modelBtnSprite = v.modelBtnSprite_Vert.GetComponent<UISprite>();
			p.sceneBtnSprite = v.sceneBtnSprite_Vert.GetComponent<UISprite>();
		});
		// The drag and pinch tutorials (made after the pivot, so that they move it last in a frame);
		// the camera one shows while zoomed.
		v.dragPinchTutorial = Tutorial(go.transform, "DragPinchTutorial", v);
		v.cameraDragPinchTutorial = Tutorial(go.transform, "CameraDragPinchTutorial", v);
		go.SetActive(false);

		PictureSharing(ui);
		return v;
	}

	static GameObject Message(Transform parent, string name, GameObject viewer, string message, float x, float y)
	{
		return Build.MessageButton(parent, name, viewer, message, x, y);
	}

	/// <summary>The description: a label in a scroll view, with a collider to drag it by.</summary>
	static UILabel Description(Transform parent, float y)
	{
		GameObject scroll = Build.Obj("Description", parent, 0f, y);
		scroll.Add<UIPanel>();
		scroll.Add<UIScrollView>();
		UILabel text = Build.Label(scroll.transform, "Text");
		Build.Box(text.gameObject, 400f, 200f);
		return text;
	}

	/// <summary>The portrait layout's Model and Scene: a sprite whose first child is its text.</summary>
	static GameObject VerticalButton(Transform parent, string name, string text, float x)
	{
		GameObject b = Build.Obj(name, parent, x, -350f);
		b.Add<UISprite>();
		Build.Label(b.transform, "Text", text);
		return b;
	}

	/// <summary>A tutorial that moves the creature by itself, stage by stage; stage 4 takes it to the finger.</summary>
	static ViewerDragPinchTutorial Tutorial(Transform viewer, string name, Viewer v)
	{
		GameObject go = Build.Obj(name, viewer);
		return go.Add<ViewerDragPinchTutorial>(t =>
		{
			t.viewer = v;
			t.positionMatchTarget = Build.Obj("Finger", go.transform, -300f, -100f);
		});
	}

	/// <summary>Model and Scene: a sprite whose first child is its text, placed and sized by the screen.</summary>
	static UISprite ModeButton(Transform parent, string name, GameObject viewer, string message, float x)
	{
		GameObject b = Message(parent, name, viewer, message, x, -350f);
		Build.Label(b.transform, "Text", name);
		b.Add<PositionByScreen>(p => { p.setX = false; p.setY = false; });
		b.Add<ResizeByScreen>();
		return b.GetComponent<UISprite>();
	}

	/// <summary>Toggle_BeIt and Toggle_Model: the mode comes from the pressed button's name.</summary>
	static UIToggle ModeToggle(Transform parent, string name, Viewer v, float x)
	{
		UIToggle t = Build.Toggle(parent, name, null, null, name == "Toggle_Model", x, -450f);
		t.gameObject.Add<UIButton>().onClick.Add(new EventDelegate(v, "ToggleBeIt"));
		return t;
	}

	/// <summary>A drag-anywhere joystick: a background, its centre knob and the finger hint.</summary>
	public static Joystick Joystick(Transform parent, string name)
	{
		GameObject go = Build.Obj(name, parent, -700f, -350f);
		Build.Box(go, 300f, 300f);
		Joystick j = go.Add<Joystick>();
		j.dPadBackground = go.Add<UISprite>();
		j.dPadCenter = Build.Obj("Center", go.transform).Add<UISprite>();
		j.fingerAnimation = Build.Obj("Finger", go.transform);
		return j;
	}

	/// <summary>The picture prompt: a preview, its save states and the Save and Close buttons. It sits off screen (y 1200).</summary>
	static void PictureSharing(Transform ui)
	{
		GameObject go = Build.Obj("PictureSharing", ui, 0f, 1200f);
		SocialPictureSharing s = go.Add<SocialPictureSharing>();
		s.screenshotPreviewObject = Build.Obj("Preview", go.transform);
		s.screenshotPreviewObject.Add<ResizeByScreen>();
		s.screenshotPreviewObjectRend = Build.Mesh(s.screenshotPreviewObject);
		s.saveSuccessful = Build.Obj("Saved", go.transform).Off();
		s.savePending = Build.Obj("Saving", go.transform).Off();
		s.saveFailed = Build.Obj("SaveFailed", go.transform).Off();
		s.imageProcessing = Build.Obj("Processing", go.transform).Off();
		s.shutterSound = Build.Clip("shutter");
		s.watermark = Build.Picture("watermark");
		Build.Button(go.transform, "Save", s, "SaveLocal", -150f, -300f);
		Build.Button(go.transform, "Close", s, "ClosePrompt", 150f, -300f);
	}
}
