// The game's two scenes, built in code on the stand-in as Unity would load them: "Start" (the title)
// and "LevelDesign" (the level). Blank placeholder art (boxes, silent clips, empty named textures);
// the project's own scripts, their fields wired as the inspector would, the names and tags that the
// code looks up. No game logic here.
using UnityEngine;
using Syrinex.Dialoger;

public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("Start", BuildStart);
		Host.RegisterScene("LevelDesign", BuildLevel);
	}

	// ------------------------------------------------------------------ "Start": the title

	static void BuildStart()
	{
		GameObject cam = Obj("Main Camera", null, new Vector3(0, 1, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<GUIEngine>().centerTextFont = new Font("centerTextFont");
		cam.AddComponent<CameraFade>();

		new GameObject("Init").AddComponent<Init>();

		GameObject pendel = Box("MetronomePendel", null, new Vector3(0, 1.5f, 0), new Vector3(0.4f, 3, 0.4f), null, "metronome");
		StartMetronome start = pendel.AddComponent<StartMetronome>();
		start.clickCollider = pendel.GetComponent<BoxCollider>();
		start.rotationSpeed = 2;
		start.optionPlay = Text("OptionPlay", null, new Vector3(0, -0.6f, 0), "play", 1);
		start.soundStartMetronome = Sound("soundStartMetronome", pendel.transform, 2);
		start.soundIntro = Sound("soundIntro", pendel.transform, 60, true);

		GameObject exit = Text("OptionExit", null, new Vector3(3, -2, 0), "exit", 1);
		exit.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.3f, 0.6f);
	}

	// ------------------------------------------------------------------ "LevelDesign": the level
	//
	// Three flat parts: the street below (top y 36.55) where Player1 starts, the street lift (three
	// street parts in a pit, which the violin lifts up to the main place), and the main place above
	// (top y 54.1). Route, north from the start: violin, street lift; on the main place north:
	// footprints, the gate in a wall, Player2; then east to the fog, north to the climb-up hint and
	// the rescue cube (in a pit); then west: play again, the main-place sound, the level end.

	const float Low = 36.55f, High = 54.1f;

	static void BuildLevel()
	{
		new GameObject("Init").AddComponent<Init>().resetToMenuTimeout = 90;
		Transform env = new GameObject("environment").transform;

		// the street below: grass at the start, then ground and a short stair piece, the pit of the
		// street lift, and a wall at its end
		Ground("startGrass", env, 70, 78.3f, -22, -12, Low - 1, Low, "nature");
		Ground("street", env, 70, 78.3f, -12, -2, Low - 1, Low, "ground");
		Ground("streetStair", env, 70, 78.3f, -2, 2, Low - 1, Low, "stair");
		Ground("streetPit", env, 70, 78.3f, 2, 14, 35.05f, Low - 1, "ground");
		Ground("streetEnd", env, 70, 78.3f, 14, 14.6f, 35.05f, 49.9f, "Untagged");

		// the main place, around the rescue pit, and the wall with the gate
		Ground("mainplace", env, 30, 112, 14, 70, 50, High, "ground");
		Ground("mainplaceNorth", env, 30, 112, 75, 100, 50, High, "ground");
		Ground("mainplaceWest", env, 30, 101, 70, 75, 50, High, "ground");
		Ground("mainplaceEast", env, 106, 112, 70, 75, 50, High, "ground");
		Ground("rescuePit", env, 101, 106, 70, 75, 50, High - 3, "nature");
		Ground("wallWest", env, 30, 70, 38, 39, High, High + 6, "Untagged");
		Ground("wallEast", env, 78, 112, 38, 39, High, High + 6, "Untagged");

		// camera, GUI and menu
		GameObject cam = Obj("Main Camera", env, new Vector3(74.13f, 40.5f, -23));
		cam.transform.rotation = Quaternion.Euler(15, 0, 0);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().farClipPlane = 50;
		CameraEngine cameraEngine = cam.AddComponent<CameraEngine>();
		cam.AddComponent<CameraShake>().enabled = false;
		GUIEngine gui = cam.AddComponent<GUIEngine>();
		cam.AddComponent<CameraFade>();
		cam.AddComponent<SunShafts>().enabled = false;
		NoiseEffect noise = cam.AddComponent<NoiseEffect>();
		noise.enabled = false;
		GlitchEffect glitch = cam.AddComponent<GlitchEffect>();
		GrayscaleEffect grayscale = cam.AddComponent<GrayscaleEffect>();

		GameObject energyBar = Panel("energyBar", cam.transform, new Vector3(-1.2f, 0.55f, 1.5f), new Vector3(0.05f, 0.05f, 1), "energyBar");
		energyBar.AddComponent<Animator>();
		GameObject energyFull = Panel("energyFull", energyBar.transform, Vector3.zero, Vector3.one, null);

		GameObject cutScene = Local("cutSceneFade", cam.transform, Vector3.zero, Vector3.one);
		cutScene.AddComponent<ObjectFade>();
		GameObject topBar = Panel("cutSceneTop", cutScene.transform, new Vector3(0, 0.52f, 1), new Vector3(2, 0.1f, 0.01f), "cutSceneBar");
		GameObject bottomBar = Panel("cutSceneBottom", cutScene.transform, new Vector3(0, -0.52f, 1), new Vector3(2, 0.1f, 0.01f), "cutSceneBar");
		topBar.renderer.enabled = false;
		bottomBar.renderer.enabled = false;

		GameObject panel = Panel("instructionPanel", cam.transform, new Vector3(0, -0.3f, 1.2f), new Vector3(0.6f, 0.3f, 0.01f), null);
		panel.renderer.enabled = false;
		InstructionPanel instructions = panel.AddComponent<InstructionPanel>();
		instructions.instructionFog = Tex("instructionFog");
		instructions.instructionWalk = Tex("instructionWalk");
		instructions.instructionPlay = Tex("instructionPlay");
		instructions.instructionScroll = Tex("instructionScroll");
		instructions.instructionCamera = Tex("instructionCamera");
		instructions.instructionWalkGamepad = Tex("instructionWalkGamepad");
		instructions.instructionPlayGamepad = Tex("instructionPlayGamepad");
		instructions.instructionScrollGamepad = Tex("instructionScrollGamepad");
		instructions.instructionCameraGamepad = Tex("instructionCameraGamepad");

		gui.energieBar = energyBar.transform;
		gui.cutSceneFade = cutScene.transform;
		gui.instructionPanel = panel.transform;
		gui.centerTextFont = new Font("centerTextFont");

		BuildMenu(cam.transform, topBar);

		// the dialog prefab and the object that makes a bubble over each player from it
		GameObject window = Panel("DialogWindowPrefab", null, Vector3.zero, new Vector3(3, 1, 0.17f), null);
		GameObject text = Text("DialogTextPrefab", null, Vector3.zero, "", 0.5f);
		text.GetComponent<TextMesh>().anchor = TextAnchor.UpperLeft;
		GameObject option = Text("DialogOptionPrefab", null, Vector3.zero, "", 0.5f);
		option.GetComponent<TextMesh>().anchor = TextAnchor.UpperLeft;
		GameObject dialog = new GameObject("DialogPrefab");
		DialogInterface dialogInterface = dialog.AddComponent<DialogInterface>();
		dialogInterface.windowPrefab = window;
		dialogInterface.textPrefab = text;
		dialogInterface.optionPrefab = option;
		foreach (GameObject prefab in new[] { window, text, option, dialog }) Host.MakePrefab(prefab);
		new GameObject("Dialoger").AddComponent<DialogHandler>().dialogPrefab = dialog;

		GameObject smoke = new GameObject("smoke");
		smoke.AddComponent<ParticleSystem>();
		Host.MakePrefab(smoke);

		// Player1, her violin (the music radius) and the arrow
		GameObject p1 = Box("Player1", null, new Vector3(74.13f, 37.05f, -15.69f), Vector3.one, null, null);
		p1.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		Player1 player1 = p1.AddComponent<Player1>();
		Speeds(player1, p1.AddComponent<Animator>());
		player1.moveToStartPos = true;
		player1.violin = Panel("violinModel", p1.transform, new Vector3(0, 0.2f, -0.55f), new Vector3(0.2f, 0.6f, 0.1f), null).transform;
		player1.dialogTalk = Sound("dialogTalk", p1.transform, 3);
		player1.walkParticles = Local("walkParticles", p1.transform, Vector3.zero, Vector3.one).AddComponent<ParticleSystem>();

		GameObject radius = Panel("musicRadius", p1.transform, Vector3.zero, new Vector3(4, 4, 4), "musicRadius");
		radius.tag = "event";
		radius.renderer.enabled = false;
		radius.AddComponent<BoxCollider>().isTrigger = true;
		ViolinEngine violin = radius.AddComponent<ViolinEngine>();
		violin.lockPlay = false;
		violin.energieRenderer = energyFull.renderer;
		violin.soundStopVioline = Sound("soundStopViolin", p1.transform, 1);
		violin.soundVioline = new AudioSource[3];
		for (int i = 0; i < 3; i++)
		{
			violin.soundVioline[i] = Sound("soundViolin" + (i + 1), p1.transform, 8);
			violin.soundVioline[i].gameObject.AddComponent<AudioEchoFilter>().enabled = false;
		}

		GameObject arrow = Panel("arrow", p1.transform, new Vector3(0, 1.6f, 0), new Vector3(0.2f, 0.1f, 0.6f), null);
		LightMarkerEngine arrowEngine = arrow.AddComponent<LightMarkerEngine>();
		cameraEngine.target = p1.transform;

		// Player2 (met behind the gate), its pickup box and a dragable crate in front of it
		Vector3 p2Start = new Vector3(86, High + 0.5f, 44);
		GameObject p2 = Box("Player2", null, p2Start, Vector3.one, null, "Player2");
		p2.transform.rotation = Quaternion.Euler(0, 180, 0);
		p2.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		Player2 player2 = p2.AddComponent<Player2>();
		Speeds(player2, p2.AddComponent<Animator>());
		player2.startPos = p2Start;
		player2.endPos = new Vector3(66, High + 0.5f, 72.5f);
		GameObject pickup = Local("pickup", p2.transform, new Vector3(0, 0, 1), new Vector3(2, 2, 2));
		pickup.tag = "event";
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		pickup.AddComponent<PickupEngine>();
		GameObject crate = Box("crate", env, new Vector3(86, High + 0.5f, 41.4f), Vector3.one, "dragable", "crate");
		crate.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

		// light markers from zone to zone, the first one lit
		Vector3[] markerAt = {
			new Vector3(74.13f, Low + 1, -6), new Vector3(74.13f, Low + 1, 8), new Vector3(74.13f, High + 1, 20),
			new Vector3(74.13f, High + 1, 35), new Vector3(108, High + 1, 55), new Vector3(103.5f, High + 1, 72.5f),
			new Vector3(78, High + 1, 72.5f) };
		GameObject[] markers = new GameObject[markerAt.Length];
		for (int i = 0; i < markers.Length; i++)
		{
			markers[i] = Panel("lightMarker" + i, env, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), null);
			markers[i].transform.position = markerAt[i];
			markers[i].SetActive(i == 0);
		}
		arrowEngine.lightMarkers = markers;

		// 1. take the violin
		EventTakeViolin takeViolin = Zone<EventTakeViolin>("eventTakeViolin", env, 70, 78.3f, -9, -6, Low, Low + 4);
		takeViolin.eventLock = true;
		takeViolin.violin = Panel("violin", env, Vector3.zero, new Vector3(0.3f, 0.1f, 0.8f), "violin").transform;
		takeViolin.violin.position = new Vector3(74.13f, Low + 0.05f, -6);
		takeViolin.player1 = player1;
		takeViolin.lightMarker = markers[0];
		takeViolin.nextLightMarker = markers[1];

		// 2. the street lift: three street parts in the pit, level with the street; the violin lifts
		// them up to the main place
		EventStreetLift street = Zone<EventStreetLift>("eventStreetLift", env, 70, 78.3f, -1, 14, Low, High + 6);
		GameObject[] parts = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			float x = 70 + i * (8.3f / 3);
			parts[i] = Ground("streetPart" + (i + 1), env, x, x + 8.3f / 3, 2, 14, Low - 1, Low, "Untagged");
			parts[i].AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			parts[i].AddComponent<LiftableObject>().maxHeight = High - Low + 0.05f;
			GameObject sounds = Local("soundsStreet", parts[i].transform, Vector3.zero, Vector3.one);
			Sound("Hover", sounds.transform, 4);
			Sound("TopSound", sounds.transform, 2);
		}
		street.streetPart1 = parts[0];
		street.streetPart2 = parts[1];
		street.streetPart3 = parts[2];
		street.lightMarker = markers[1];
		street.nextLightMarker = markers[2];
		violin.street = street;

		// 3. footprints and the camera instruction
		EventFootPrints footPrints = Zone<EventFootPrints>("eventFootPrints", env, 66, 82, 18, 22, High, High + 4);
		footPrints.eventLock = true;
		footPrints.lightMarker = markers[2];
		footPrints.nextLightMarker = markers[3];

		// two liftable barrels beside the way to the gate
		for (int i = 0; i < 2; i++)
			Liftable(Ground("barrel" + (i + 1), env, 77, 78.5f, 24 + 3 * i, 25.5f + 3 * i, High, High + 1.5f, "Untagged"), 6, smoke);

		// 4. the gate in the wall: liftable, below local y 47.9 (its frame stands 10 up)
		EventAtTheGate atTheGate = Zone<EventAtTheGate>("eventAtTheGate", env, 66, 82, 31, 37, High, High + 4);
		GameObject gateFrame = Obj("gateFrame", env, new Vector3(0, 10, 0));
		GameObject gate = Ground("mainGate", gateFrame.transform, 70, 78, 38, 39, High, High + 6, "Untagged");
		Liftable(gate, 10, smoke);
		MainGateEngine gateEngine = gate.AddComponent<MainGateEngine>();
		gateEngine.soundMainGate = Sound("soundMainGate", gate.transform, 4);
		atTheGate.mainGateEngine = gateEngine;
		atTheGate.lightMarker = markers[3];
		atTheGate.arrow = arrow;

		// 5. meeting Player2
		EventMeetP2 meetP2 = Zone<EventMeetP2>("eventMeetP2", env, 66, 82, 42, 46, High, High + 4);
		meetP2.eventLock = true;
		meetP2.player2 = player2;

		// 6. the fog: the zone, the fog (east, in view of the fixed camera) and the metronome
		EventFogTrigger fogTrigger = Zone<EventFogTrigger>("eventFogTrigger", env, 104, 112, 51, 59, High, High + 4);
		fogTrigger.eventLock = true;
		fogTrigger.soundFogViolin1 = Sound("soundFogViolin1", fogTrigger.transform, 6);
		fogTrigger.soundFogViolin2 = Sound("soundFogViolin2", fogTrigger.transform, 6);
		fogTrigger.lightMarker = markers[4];
		fogTrigger.nextLightMarker = markers[5];

		GameObject fogObject = Box("fog", env, new Vector3(125, 60, 55), new Vector3(8, 8, 8), "event", "fog");
		fogObject.GetComponent<BoxCollider>().isTrigger = true;
		FogEngine fog = fogObject.AddComponent<FogEngine>();
		fog.player1 = p1.transform;
		fog.noise = noise;
		fog.noiseSound = Sound("noiseSound", fogObject.transform, 10);
		fog.noiseEvilSound = Sound("noiseEvilSound", fogObject.transform, 3);
		fogTrigger.fog = fog;

		GameObject pendulum = Panel("metronome", env, Vector3.zero, new Vector3(0.5f, 8, 0.5f), null);
		pendulum.transform.position = new Vector3(125, 70, 70);
		Metronome metronome = pendulum.AddComponent<Metronome>();
		metronome.rotationSpeed = 2;
		metronome.metronomeSound = Sound("metronomeSound", pendulum.transform, 1);
		metronome.metronomeSoundHard = Sound("metronomeSoundHard", pendulum.transform, 2);
		fogTrigger.metronome = metronome;

		// 7. the climb-up hint, on the way from the fog to the rescue (active while the fog moves)
		EventClimbUp climbUp = Zone<EventClimbUp>("eventClimbUp", env, 98, 110, 61, 65, High, High + 4);
		climbUp.gameObject.SetActive(false);

		// 8. the rescue: the cube in its pit, the buildings to bring down
		GameObject cube = Ground("rescueCube", env, 101, 106, 70, 75, High - 3, High, "Untagged");
		Liftable(cube, 80, smoke);
		EventRescue rescue = Zone<EventRescue>("eventRescue", env, 102, 105, 71, 74, High, High + 3);
		rescue.rescueCube = cube;

		GameObject buildings = Obj("liftableBuildings", env, Vector3.zero);
		GameObject[] oldBuildings = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			float x = 84 + 6 * i;
			oldBuildings[i] = Ground("oldBuilding" + (i + 1), env, x, x + 4, 74, 78, High, High + 8, "Untagged");
			GameObject building = Ground("building" + (i + 1), buildings.transform, x, x + 4, 74, 78, High + 8, High + 12, "Untagged");
			Liftable(building, 4, smoke).enabled = false;
			building.rigidbody.isKinematic = true;
			building.rigidbody.useGravity = false;
		}

		rescue.fogEvent = fogTrigger;
		rescue.fog = fog;
		rescue.violin = violin;
		rescue.player1 = player1;
		rescue.soundBangCity = Sound("soundBangCity", rescue.transform, 3);
		rescue.effectGlitch = glitch;
		rescue.effectGrayscale = grayscale;
		rescue.liftableBuildings = buildings;
		rescue.destroyBuildings = oldBuildings;
		rescue.lightMarker = markers[5];
		rescue.nextLightMarker = markers[6];

		fog.eventFootPrints = footPrints;
		fog.eventClimbUp = climbUp;
		fog.eventRescue = rescue;

		// 9. then west from the rescue: play again (active after the rescue), the main-place sound,
		// the level end (active after the rescue); Player2 waits beyond
		EventPlayAgain playAgain = Zone<EventPlayAgain>("eventPlayAgain", env, 94, 98, 70, 75, High, High + 4);
		playAgain.eventLock = true;
		playAgain.gameObject.SetActive(false);
		rescue.eventPlayAgain = playAgain;

		EventMainplaceSound mainplaceSound = Zone<EventMainplaceSound>("eventMainplaceSound", env, 86, 90, 70, 75, High, High + 4);
		mainplaceSound.eventLock = true;
		mainplaceSound.soundBackgroundHigh = Sound("soundBackgroundHigh", mainplaceSound.transform, 30);

		EventLevelEnd levelEnd = Zone<EventLevelEnd>("eventLevelEnd", env, 76, 80, 70, 75, High, High + 4);
		levelEnd.eventLock = true;
		levelEnd.player1 = player1;
		levelEnd.player2 = player2;
		levelEnd.soundOutro = Sound("soundOutro", levelEnd.transform, 20);
		levelEnd.gameObject.SetActive(false);
		rescue.activateAfterEvent = levelEnd.gameObject;

		// ambience: the wind and the noise texture
		GameObject wind = Obj("wind", env, new Vector3(60, High + 5, 50));
		wind.AddComponent<WindMainplace>().windStrong = Sound("windStrong", wind.transform, 30, true);
		GameObject noiseQuad = Panel("noiseQuad", env, Vector3.zero, new Vector3(4, 4, 0.01f), null);
		noiseQuad.transform.position = new Vector3(40, High + 10, 95);
		noiseQuad.AddComponent<NoiseGenerator>();
	}

	// The pause menu on the camera, 12.5 ahead: the window slides in from the right and is out of
	// view when closed (at any field of view up to 90). "GuiColliderOpen" is a box on the window
	// behind the options; it also lies behind the menu icon wherever the window is, so a click on
	// the icon opens the menu and it stays open while the pointer is over the icon or the window.
	// The menu's colliders are triggers (for the pointer only, tagged "event" so that no wall is
	// seen in them) and cubes, since boxes stay axis-aligned however the camera turns.
	static void BuildMenu(Transform cam, GameObject topBar)
	{
		Menu menu = new GameObject("Menu").AddComponent<Menu>();
		GameObject window = Local("menuWindow", cam, new Vector3(15, 0, 12.5f), Vector3.one);
		Panel("menuPanel", window.transform, new Vector3(9.5f, 0, 0.2f), new Vector3(5, 6, 0.01f), "menuWindow");
		Trigger(Local("GuiColliderOpen", window.transform, new Vector3(2.5f, 0, 0), Vector3.one), 16, 16);
		menu.optionControls = Option("OptionControls", window.transform, 1.5f, "controls");
		menu.optionMusic = Option("OptionMusic", window.transform, 0, "music");
		menu.optionExit = Option("OptionExit", window.transform, -1.5f, "exit");

		menu.mainWindow = window;
		menu.windowLerp = 5;
		menu.positionClosed = menu.positionClosed16_10 = new Vector3(15, 0, 12.5f);
		menu.positionOpen = menu.positionOpen16_10 = new Vector3(0, 0, 12.5f);
		menu.menuActiveColor = new Color(1, 0.8f, 0.2f, 1);

		GameObject overlay = Panel("menuOverlay", cam, new Vector3(0, 0, 13), new Vector3(40, 25, 0.01f), "menuOverlay");
		overlay.renderer.material.color = new Color(0, 0, 0, 0);
		overlay.SetActive(false);
		menu.backgroundOverlay = overlay;

		menu.windowControls = Panel("controlsWindow", cam, new Vector3(-4, 0, 12), new Vector3(6, 6, 0.01f), "controlsKeyboard");
		menu.windowControls.SetActive(false);
		menu.windowControlsGamepad = Panel("controlsWindowGamepad", cam, new Vector3(-4, 0, 12), new Vector3(6, 6, 0.01f), "controlsGamepad");
		menu.windowControlsGamepad.SetActive(false);
		menu.iconMenu = Panel("menuIcon", cam, new Vector3(10, 5, 12.5f), new Vector3(1, 1, 0.01f), "menuIcon");
		menu.cutSceneTopBar = topBar;
	}

	static TextMesh Option(string name, Transform window, float y, string text)
	{
		GameObject go = Text(name, window, Vector3.zero, text, 3);
		go.transform.localPosition = new Vector3(9.5f, y, -0.2f);
		go.transform.localRotation = Quaternion.identity;
		Trigger(go, 3, 1);
		return go.GetComponent<TextMesh>();
	}

	static void Trigger(GameObject go, float size, float height)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, height, size);
		box.isTrigger = true;
		go.tag = "event";
	}

	// ------------------------------------------------------------------ helpers

	static void Speeds(PlayerAbstract player, Animator animator)
	{
		player.speed_forward = 6;
		player.speed_backward = 3;
		player.speed_horizontal = 1.8f;
		player.speed_left = 90;
		player.speed_right = 90;
		player.speed_jump = 2.2f;
		player.playerAnimation = animator;
		Transform t = player.transform;
		player.soundWalkGround = Sound("soundWalkGround", t, 0.5f);
		player.soundWalkStairs = Sound("soundWalkStairs", t, 0.5f);
		player.soundJump = Sound("soundJump", t, 0.5f);
		player.soundLanding = Sound("soundLanding", t, 0.5f);
		player.soundRespawn = Sound("soundRespawn", t, 2);
	}

	// A body that the violin lifts, with smoke and its hover and ground-hit sounds.
	static LiftableObject Liftable(GameObject go, float maxHeight, GameObject smoke)
	{
		go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		LiftableObject lift = go.AddComponent<LiftableObject>();
		lift.maxHeight = maxHeight;
		lift.prefabSmoke = smoke;
		GameObject sounds = Local("soundBuildings", go.transform, Vector3.zero, Vector3.one);
		Sound("Hover", sounds.transform, 4);
		Sound("GroundHit", sounds.transform, 2);
		return lift;
	}

	static GameObject Obj(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	// A child placed in its parent's space (for the camera's children).
	static GameObject Local(string name, Transform parent, Vector3 localPosition, Vector3 scale)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = scale;
		return go;
	}

	// A renderer without a collider, in its parent's space.
	static GameObject Panel(string name, Transform parent, Vector3 localPosition, Vector3 scale, string texture)
	{
		GameObject go = Local(name, parent, localPosition, scale);
		Skin(go.AddComponent<MeshRenderer>(), texture);
		return go;
	}

	// A box with a collider and a renderer.
	static GameObject Box(string name, Transform parent, Vector3 center, Vector3 size, string tag, string texture)
	{
		GameObject go = Obj(name, parent, center);
		go.transform.localScale = size;
		if (tag != null) go.tag = tag;
		go.AddComponent<BoxCollider>();
		Skin(go.AddComponent<MeshRenderer>(), texture);
		return go;
	}

	// A box by its world extents.
	static GameObject Ground(string name, Transform parent, float x0, float x1, float z0, float z1, float y0, float y1, string tag)
	{
		return Box(name, parent, new Vector3((x0 + x1) / 2, (y0 + y1) / 2, (z0 + z1) / 2), new Vector3(x1 - x0, y1 - y0, z1 - z0), tag, null);
	}

	// An event zone: a trigger box tagged "event" (no wall), by its world extents.
	static T Zone<T>(string name, Transform parent, float x0, float x1, float z0, float z1, float y0, float y1) where T : EventAbstract
	{
		GameObject go = Obj(name, parent, new Vector3((x0 + x1) / 2, (y0 + y1) / 2, (z0 + z1) / 2));
		go.transform.localScale = new Vector3(x1 - x0, y1 - y0, z1 - z0);
		go.tag = "event";
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go.AddComponent<T>();
	}

	static GameObject Text(string name, Transform parent, Vector3 position, string text, float size)
	{
		GameObject go = Obj(name, parent, position);
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		mesh.characterSize = size;
		mesh.anchor = TextAnchor.MiddleCenter;
		return go;
	}

	static void Skin(Renderer renderer, string texture)
	{
		if (texture != null) renderer.material.mainTexture = Tex(texture);
	}

	static Texture2D Tex(string name)
	{
		Texture2D texture = new Texture2D(4, 4);
		texture.name = name;
		return texture;
	}

	// A silent clip of that many seconds on a child object of the sound's name.
	static AudioSource Sound(string name, Transform parent, float seconds, bool ambient = false)
	{
		GameObject go = Local(name, parent, Vector3.zero, Vector3.one);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		source.playOnAwake = ambient;
		source.loop = ambient;
		return source;
	}
}
