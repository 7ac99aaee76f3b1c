// The level of the start ("LevelDesign"), driven by the keyboard, the mouse wheel and a stand-in
// gamepad as a player would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test reloads the level through Level(), which clears the printed output, so every Output
/// check sees only what that test caused; the static game state between tests is reset by the
/// SceneTest constructor and Dispose.
/// </summary>
public class StoryTests : SceneTest
{
	// ------------------------------------------------------------------ the violin

	[Fact]
	public void ViolinPlaysDrainsEnergyResizesTheRadiusAndLiftsABarrelThatFallsOnRelease()
	{
		Player1 p1 = Level();
		// Teleporting skips walking there, so later heights are measured from where the barrel
		// rests on this place.
		p1.Teleport(new Vector3(75.6f, 54.6f, 24.75f));   // on the main place, beside the first barrel
		Transform radius = GameObject.Find("musicRadius").transform;
		Transform bar = GameObject.Find("energyBar").transform;
		Transform barrel = GameObject.Find("barrel1").transform;
		// The barrel's resting height is the baseline for the lift and for the landing check at
		// the end.
		float ground = barrel.position.y;
		// The bar's z scale is the energy fraction, so 1 is a full bar and 0.2 later means the
		// limit of 20.
		Assert.Equal(1, bar.localScale.z, 3);

		Input.SetKey("left shift", true);
		Assert.True(Play.Until(() => Logic.playingViolin, 1));
		// Single fails unless exactly one child source whose name starts with soundViolin is
		// playing at this moment.
		AudioSource violin = p1.GetComponentsInChildren<AudioSource>().Single(s => s.name.StartsWith("soundViolin") && s.isPlaying);
		Assert.Contains("[sound] " + violin.name, Play.Output);
		// With 16 notches up and one down, the radius goes 4 + 16 × 0.5 - 0.5 = 11.5.
		for (int i = 0; i < 16; i++) Scroll(1);   // half a unit a notch: 4 -> 12
		Scroll(-1);
		Host.Step();   // a notch takes effect in the next physics step
		Assert.Equal(11.5f, radius.localScale.y, 3);
		// Volume maps the radius linearly: (11.5 - 4) / (18.5 - 4) = 0.517, and 0.2 + 0.517 × 0.8
		// ≈ 0.614.
		Assert.Equal(0.2f + 7.5f / 14.5f * 0.8f, violin.volume, 3);   // 4..18.5 -> 0.2..1

		Assert.True(Play.Until(() => barrel.position.y > ground + 5.9f, 3));
		float top = 0;
		// The condition always returns false, so this runs the whole half second and only records
		// the highest point the barrel reaches.
		Play.Until(() => { top = Math.Max(top, barrel.position.y); return false; }, 0.5f);
		Assert.InRange(top - ground, 6, 6.3f);   // its maxHeight, and no higher (one step over at most)
		Assert.Contains("[sound] Hover", Play.Output);
		float drained = bar.localScale.z;
		Assert.InRange(drained, 0.5f, 0.9f);

		Input.SetKey("left shift", false);
		// At 20 energy a second, a rise of 0.1 in the bar is 10 energy, or about half a second of
		// refill.
		Assert.True(Play.Until(() => bar.localScale.z > drained + 0.1f, 1));   // 20 a second back
		Assert.False(Logic.playingViolin);
		Assert.True(Play.UntilPrinted("[sound] GroundHit", 3));
		// After the hit the barrel must be back within 0.05 of its starting height.
		Assert.InRange(barrel.position.y, ground - 0.05f, ground + 0.05f);
		Assert.True(barrel.GetComponentInChildren<ParticleSystem>().isPlaying);   // a hit above 14
	}

	// ------------------------------------------------------------------ the story

	[Fact]
	public void TheRouteTellsTheStoryFromTheViolinToTheEnd()
	{
		Player1 p1 = Level();
		Player2 p2 = GameObject.Find("Player2").GetComponent<Player2>();
		Transform street = GameObject.Find("streetPart1").transform;
		FogEngine fog = GameObject.Find("fog").GetComponent<FogEngine>();
		float streetY = street.position.y;
		Vector3 fogAt = fog.transform.position;

		// Each Route segment ends in waits, so the scripted events it triggers have run before the
		// assertions that follow it.
		Route("hold w 1.2, wait 5");
		Assert.True(p1.violin.renderer.enabled);
		Assert.False(GameObject.Find("violin").renderer.enabled);
		Route("hold w 3, hold left shift 3.2, wait 2");
		// Playing the violin beside the street lifts it 17.6 units, checked to one decimal place.
		Assert.Equal(17.6f, street.position.y - streetY, 1);
		Route("hold w 1.6, wait 12, hold w 3.5, wait 1, down left shift, scroll 1 x8, wait 3, up left shift, wait 2");
		Assert.True(GameObject.Find("mainGate").GetComponent<MainGateEngine>().doorOpen);
		Route("hold w 1, wait 9");
		Assert.True(Vector3.Distance(p2.transform.position, p2.endPos) < 0.1f);
		Route("hold w 2.3, hold d 1, hold w 5, wait 12");
		Assert.True(fog.moveMode);
		// The fog must have come at least one unit nearer to her than its starting point was.
		Assert.True(Vector3.Distance(fog.transform.position, p1.transform.position) < Vector3.Distance(fogAt, p1.transform.position) - 1);
		Route("hold a 1, hold w 2.8, wait 6, down left shift, wait 2, scroll 1, wait 8, up left shift, wait 8");
		Assert.Null(GameObject.Find("oldBuilding1"));
		Assert.True(GameObject.Find("building1").GetComponent<LiftableObject>().enabled);
		Assert.True(fog.moveBackMode);
		Assert.InRange(GameObject.Find("building1").transform.position.y, 56.0f, 56.2f);   // fell onto the place
		// Searching only the text after soundBangCity ensures the building's GroundHit is the one
		// that follows the crash, not an earlier barrel landing.
		Assert.Contains("[sound] GroundHit", Play.Output.Substring(Play.Output.IndexOf("[sound] soundBangCity")));
		Route("hold a 1, hold w 1, wait 2, press left shift x3, wait 6, hold w 1.5, wait 2, hold w 2, wait 9");
		Assert.True(Camera.main.GetComponent<SunShafts>().enabled);
		Assert.True(Vector3.Distance(p2.transform.position, p2.endPos) > 2);   // Player2 walks off
		Assert.True(Play.UntilPrinted("[scene] Start", 12));

		// InOrder searches each text from where the previous one was found, so a text printed
		// earlier than its place in this list fails the test.
		InOrder("violin, I missed you a bit!", "look at that! where did the street go?", "[sound] TopSound",
			"why did you leave me? where are you?", "foot prints..", "instructionCamera",
			"violin, play as loud as you can.", "open MainGate", "[sound] soundMainGate",
			"play metronome Stop sound", "[sound] metronomeSoundHard", "[sound] noiseSound", "what is happening?",
			"violin, let's get away from here!", "fog, don’t touch me!", "we should climb up somewhere!",
			"oh violin, it seems we’re doomed!", "let's play together a last time..", "WE ARE FLYING!",
			"[sound] soundBangCity", "look, the terrible fog disappears!",
			"violin, we should play again to get out of here!", "violin, we can lift everything",
			"[sound] soundBackgroundHigh", "[sound] soundOutro", "fade(0.1,0.1,0.1,0.1)", "to be continued",
			"[scene] Start");
	}

	[Fact]
	public void FogDrainsHealthOnContactUntilSheRespawns()
	{
		Player1 p1 = Level();
		FogEngine fog = GameObject.Find("fog").GetComponent<FogEngine>();
		fog.SetMoveMode(true);                          // as EventFogTrigger sets the fog going
		fog.transform.position = p1.transform.position;  // ... once it has caught up with her
		Host.Step();
		p1.health = 3;
		// Health was set to 3 after one step; 0.2 s at 0.02 s a physics step is 10 steps, and 10 ×
		// 0.075 = 0.75, leaving about 2.25.
		Play.Until(() => false, 0.2f);
		Assert.InRange(p1.health, 2.1f, 2.3f);   // 0.075 a physics step
		Assert.True(fog.noise.enabled);
		Assert.Contains("[sound] noiseEvilSound", Play.Output);
		Assert.True(Play.UntilPrinted("respawn fadeIn", 3));
		Assert.Contains("falling fadeOut", Play.Output);
		// Once health runs out, she respawns at this fixed point with her health reset to 100.
		Assert.True(Vector3.Distance(p1.transform.position, new Vector3(50.60872f, 55.12621f, 35.15024f)) < 0.5f);
		Assert.Equal(100, p1.health);
	}

	// ------------------------------------------------------------------ the arrow

	[Fact]
	public void ArrowTurnsTowardTheNextMarkerTwoSecondsAfterItIsLit()
	{
		Player1 p1 = Level();
		p1.Teleport(new Vector3(70.6f, 37.05f, -9.7f));   // west on the street, just short of the violin
		Transform arrow = GameObject.Find("arrow").transform;
		// The markers are lit one at a time: the first at load, the next when the violin is taken.
		GameObject[] markers = arrow.GetComponent<LightMarkerEngine>().lightMarkers;
		GameObject first = markers[0], next = markers[1];
		// Off is a signed angle in degrees, so under 1 means the arrow points at the marker.
		Assert.True(Play.Until(() => Math.Abs(Off(arrow, first)) < 1, 2.5f));   // 2 s after the load too
		Assert.True(Math.Abs(Off(arrow, next)) > 20);

		Input.SetKey("w", true);
		Assert.True(Play.Until(() => next.activeSelf, 1));   // EventTakeViolin lights the next one
		Input.SetKey("w", false);
		Assert.False(first.activeSelf);
		// The stopwatch starts on the frame the next marker was seen lit, so the measured time is
		// the arrow's delay before it turns.
		Stopwatch lit = Stopwatch.StartNew();
		Assert.True(Play.Until(() => Math.Abs(Off(arrow, next)) < 1, 3));
		Assert.InRange(lit.Elapsed.TotalSeconds, 1.9, 2.3);
	}

	// ------------------------------------------------------------------ two players

	[Fact]
	public void KeyOneSwitchesToPlayer2WhichTakesAndDropsTheCrateAndHoldsTheDefence()
	{
		// Player1 is not used here; key 1 passes control and the camera to Player2.
		Level();
		Player2 p2 = GameObject.Find("Player2").GetComponent<Player2>();
		Transform crate = GameObject.Find("crate").transform;
		Press("1");
		Assert.Equal(PlayerName.Player2, Logic.activePlayer);
		Assert.Same(p2.transform, Camera.main.GetComponent<CameraEngine>().target);
		Host.Step();
		// The camera follows Player2 at about 7 units from a point 1.5 above it.
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, p2.transform.position + Vector3.up * 1.5f), 6.9f, 7.1f);

		Input.SetKey("w", true);   // south toward the crate, until it is in reach
		Assert.True(Play.UntilPrinted("found object", 1));
		Input.SetKey("w", false);
		Press("e");
		Assert.Contains("take: crate", Play.Output);
		Assert.Same(p2.transform, crate.parent);
		// The stone sits at the pickup spot, so walking away with the crate leaves its reach and
		// prints "left object" while the crate stays held.
		GameObject stone = new GameObject("stone");   // another dragable in reach, left behind
		stone.tag = "dragable";
		stone.transform.position = GameObject.Find("pickup").transform.position;
		stone.transform.localScale = Vector3.one * 0.5f;
		stone.AddComponent<BoxCollider>().isTrigger = true;
		float z = crate.position.z;
		Play.Hold("s", 0.6f);   // it goes where she goes
		Assert.True(crate.position.z > z + 0.5f);
		Assert.Contains("left object", Play.Output);
		Press("e");
		Assert.Contains("release object", Play.Output);
		Assert.Null(crate.parent);
		// 54.6 is the ground of the main place, the same height Player1 is teleported to.
		Assert.True(Play.Until(() => Math.Abs(crate.position.y - 54.6f) < 0.01f, 1));   // back on the ground

		Animator animator = p2.GetComponent<Animator>();
		// A single-frame tap of r does not raise the guard; it must be held for a while, and
		// releasing it drops the guard within one step.
		Press("r");
		Assert.False(animator.GetBool("Defense"));
		Input.SetKey("r", true);
		Play.Until(() => false, 0.2f);
		Assert.True(animator.GetBool("Defense"));
		Input.SetKey("r", false);
		Host.Step();
		Assert.False(animator.GetBool("Defense"));
	}

	// ------------------------------------------------------------------ the menu by gamepad

	[Fact]
	public void GamepadOpensTheMenuMovesTheSelectionPausesTheMusicAndExits()
	{
		Level();
		Menu menu = GameObject.Find("Menu").GetComponent<Menu>();
		var pad = new GamepadStandIn();
		// The pad is attached for this test only and detached in finally, so a failed assertion
		// does not leave it for later tests.
		InputManager.AttachDevice(pad);
		try
		{
			// Tap gives the menu one frame with the control set and one with it cleared, so each
			// call counts as a single press.
			Tap(pad, "Menu", 1);
			Assert.Equal(MenuState.Open, menu.state);
			Assert.True(Logic.lockControls);
			Assert.Equal(MenuElements.Controls, menu.activeElement);
			Assert.True(menu.windowControlsGamepad.activeSelf);

			// A stick value of -1 moves the selection down one entry, from Controls to Music.
			Tap(pad, "LeftStickY", -1);
			Assert.Equal(MenuElements.Music, menu.activeElement);
			Assert.Equal(menu.menuActiveColor, menu.optionMusic.color);
			Assert.False(menu.windowControlsGamepad.activeSelf);
			Tap(pad, "Action1", 1);
			Assert.True(AudioListener.pause);
			Tap(pad, "Action1", 1);
			Assert.False(AudioListener.pause);

			// The selection moves at most one step every quarter second, so the wait lets the next
			// stick tap register.
			Play.Until(() => false, 0.3f);   // one step a quarter second
			Tap(pad, "LeftStickY", -1);
			Assert.Equal(MenuElements.Exit, menu.activeElement);
			Tap(pad, "Action1", 1);
			Assert.True(Play.UntilPrinted("[scene] Start", 1));
		}
		finally
		{
			InputManager.DetachDevice(pad);
		}
	}

	// ------------------------------------------------------------------ ambience

	[Fact]
	public void MetronomeTicksAndShakesTheCameraTheWindChangesPitchAndTheNoiseMoves()
	{
		Level();
		CameraShake shake = Camera.main.GetComponent<CameraShake>();
		AudioSource wind = GameObject.Find("windStrong").GetComponent<AudioSource>();
		Material noise = GameObject.Find("noiseQuad").renderer.material;
		float pitch = wind.pitch;
		var offsets = new HashSet<Vector2>();
		var shaken = new List<Vector3>();
		Stopwatch loaded = Stopwatch.StartNew();
		// A single loop samples the noise offset and, while the shake is on, the camera position
		// every frame, until the wind pitch first changes.
		Assert.True(Play.Until(() => {
			offsets.Add(noise.GetTextureOffset("_MainTex"));
			if (shake.enabled) shaken.Add(Camera.main.transform.position);
			return wind.pitch != pitch;
		}, 6));
		// The wind first changes pitch about 5 s after the load.
		Assert.InRange(loaded.Elapsed.TotalSeconds, 4.8, 5.2);
		Assert.InRange(wind.pitch, 0.8f, 1.1f);
		Assert.True(offsets.Count > 50);
		Assert.All(offsets, o => Assert.True(o.x >= 0 && o.x <= 10 && o.y >= 0 && o.y <= 10));

		// the first tick at the start, the next as the pendulum passes the centre 4 s on, then a
		// shake of 0.4 s by up to 0.03
		Assert.Equal(2, Play.Output.Split('\n').Count(l => l.TrimEnd('\r') == "[sound] metronomeSound"));
		// A shake of 0.4 s at 0.02 s a frame is about 20 frames.
		Assert.InRange(shaken.Count, 18, 22);
		Assert.True(shaken.Distinct().Count() > 10);
		// Each shaken position is at most 0.03 from the rest point, so any two are at most 0.06
		// apart; the 0.001 is slack.
		Assert.All(shaken, p => Assert.True(Vector3.Distance(p, shaken[0]) <= 0.061f));
		Assert.False(shake.enabled);
	}

	// ------------------------------------------------------------------ the level end and landing sounds

	[Fact]
	public void AtTheLevelEndPlayer2TurnsAndWalksAwayFromWhereItStood()
	{
		Player1 p1 = Level();
		Player2 p2 = GameObject.Find("Player2").GetComponent<Player2>();
		p2.BeamToEnd();   // where EventMeetP2 leaves it
		// This enables the object EventRescue would switch on after its event, so the end trigger
		// works without playing the story.
		GameObject.Find("eventRescue").GetComponent<EventRescue>().activateAfterEvent.SetActive(true);
		Vector3 stood = p2.transform.position;
		float yaw = p2.transform.eulerAngles.y;
		// Player1 is placed where the end is triggered; the outro sound confirms it fired and
		// controls are locked.
		p1.Teleport(new Vector3(78, 54.6f, 72.5f));
		Assert.True(Play.UntilPrinted("[sound] soundOutro", 1));
		Assert.True(Logic.lockControls);
		// Two and a half seconds give Player2 time to turn and walk more than 2 units away.
		Play.Until(() => false, 2.5f);
		Assert.True(Math.Abs(Mathf.DeltaAngle(yaw, p2.transform.eulerAngles.y)) > 10);
		Assert.True(Vector3.Distance(stood, p2.transform.position) > 2);
		Assert.True(p2.GetComponent<Animator>().GetBool("Running"));
	}

	[Fact]
	public void ABarrelThatLandsHardPlaysItsHitQuieterAndLowerThanOneThatLandsSoftly()
	{
		Level();
		Transform soft = GameObject.Find("barrel1").transform, hard = GameObject.Find("barrel2").transform;
		// The drops are 1.5 and 10 units, so barrel2 lands much faster than barrel1.
		soft.position += Vector3.up * 1.5f;   // as if lifted and let go
		hard.position += Vector3.up * 10;
		// Waits until both barrels have printed a GroundHit, whichever lands first.
		Assert.True(Play.Until(() => Play.Output.Split('\n').Count(l => l.StartsWith("[sound] GroundHit")) == 2, 2));
		AudioSource softHit = soft.Find("soundBuildings/GroundHit").GetComponent<AudioSource>();
		AudioSource hardHit = hard.Find("soundBuildings/GroundHit").GetComponent<AudioSource>();
		Assert.Equal(1, softHit.volume, 3);
		// At about 20 a second the volume is 1 - (20 - 10) / (25 - 10) × 0.5 ≈ 0.67; barrel1 lands
		// slowly and keeps full volume.
		Assert.InRange(hardHit.volume, 0.6f, 0.75f);   // about 20 a second: 10..25 -> 1..0.5
		Assert.True(hardHit.volume < softHit.volume && hardHit.pitch < softHit.pitch - 0.2f);
	}

	// ------------------------------------------------------------------ the rules beneath

	[Fact]
	public void EmptyEnergyStopsTheViolinUntilItRefillsToTheLimit()
	{
		Level();
		Transform bar = GameObject.Find("energyBar").transform;
		Input.SetKey("left shift", true);
		for (int i = 0; i < 29; i++) Scroll(1);   // the largest radius, 18.5: about 18 a second
		// The count starts at 29 for the frames the scroll notches stepped, and each further frame
		// adds one.
		int frames = 29;
		Assert.True(Play.Until(() => { frames++; return !Logic.playingViolin; }, 8));
		// Frames × 0.02 s is the game time played; 100 energy at about 18 a second lasts about 5.6
		// s.
		Assert.InRange(frames * 0.02f, 5.2f, 6.2f);
		Assert.True(bar.localScale.z < 0.02f);

		Input.SetKey("left shift", false);
		// One step with the key up means the next hold is a new press, not the same held one.
		Host.Step();
		Input.SetKey("left shift", true);
		Assert.True(Play.Until(() => Logic.playingViolin, 2));
		// The violin starts again only once the energy has refilled to 20, a bar of 0.2.
		Assert.InRange(bar.localScale.z, 0.19f, 0.23f);   // energieLimit 20
		Input.SetKey("left shift", false);
	}

	// ------------------------------------------------------------------ helpers

	// The start's typed commands, comma-separated: hold KEY S, press KEY, down KEY, up KEY, wait S,
	// scroll N; "x3" after a command repeats it (a press 0.3 s apart).
	static void Route(string commands)
	{
		// The commands are split on commas; each is then split into words on single spaces.
		foreach (string command in commands.Split(','))
		{
			// Words are split on single spaces, so a key with a space, such as left shift, spans
			// several words.
			string[] w = command.Trim().Split(' ');
			int times = 1;
			if (w[w.Length - 1].StartsWith("x"))
			{
				// A last word such as x8 is taken as the repeat count and removed before the key
				// is read.
				times = int.Parse(w[w.Length - 1].Substring(1));
				w = w.Take(w.Length - 1).ToArray();
			}
			// For hold, the key lies between the command and the seconds: in hold left shift 3.2
			// it is left shift. For the other commands the key runs to the end.
			string key = string.Join(" ", w, 1, w.Length - (w[0] == "hold" ? 2 : 1));
			// The invariant culture makes 1.2 parse the same way under any system locale.
			float number = w[0] == "hold" || w[0] == "wait" || w[0] == "scroll" ? float.Parse(w[w.Length - 1], CultureInfo.InvariantCulture) : 0;
			for (int i = 0; i < times; i++)
			{
				switch (w[0])
				{
					case "hold": Play.Hold(key, number); break;
					// Repeated presses are 0.3 s apart, with no wait after the last one.
					case "press": Press(key); if (i < times - 1) Play.Until(() => false, 0.3f); break;
					case "down": Input.SetKey(key, true); break;
					case "up": Input.SetKey(key, false); break;
					case "wait": Play.Until(() => false, number); break;
					case "scroll": Scroll(number); break;
					default: throw new ArgumentException(command);
				}
			}
		}
	}

	// The arrow's turn away from pointing at the marker (it points with its back, as the code turns it).
	static float Off(Transform arrow, GameObject marker)
	{
		Vector3 to = marker.transform.position - arrow.position;
		// Atan2(x, z) gives the heading toward the marker in degrees, with 0 along +z; adding 180
		// matches an arrow that points with its back. DeltaAngle returns a value from -180 to 180,
		// so a marker along +x (90 + 180 = 270) with the arrow's yaw at 270 gives 0.
		return Mathf.DeltaAngle((float)(Math.Atan2(to.x, to.z) * 180 / Math.PI) + 180, arrow.eulerAngles.y);
	}

	static void Tap(GamepadStandIn pad, string control, float value)
	{
		// Setting the control and stepping, then clearing it and stepping, gives one frame with
		// the control down followed by one with it up.
		pad.Set(control, value);
		Host.Step();
		pad.Set(control, 0);
		Host.Step();
	}
}
