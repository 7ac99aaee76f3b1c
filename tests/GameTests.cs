// The game through the start's scenes ("Start", "LevelDesign"), driven by the keyboard and mouse
// as a player would.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a scene, drives Input frame by frame through Host.Step, and checks the [screen],
/// [sound] and [scene] lines in Play.Output along with object state.
/// </summary>
public class GameTests : SceneTest
{
	[Fact]
	public void TitleFadesInSwingsSaysPleaseBringBackTheMusicAndLoadsTheLevel()
	{
		Play.Load("Start");
		Transform pendel = GameObject.Find("MetronomePendel").transform;
		AudioSource intro = GameObject.Find("soundIntro").GetComponent<AudioSource>();
		// The full-screen overlay must reach alpha 1.0 within a second, then fall to 0.8 within
		// three.
		Assert.True(Play.UntilPrinted("[screen] fade(0.0,0.0,0.0,1.0)", 1));
		Assert.True(Play.UntilPrinted("[screen] fade(0.0,0.0,0.0,0.8)", 3));
		// Read before space is pressed, because once the music label shows, the intro must already
		// have stopped, as checked further down.
		bool introPlayed = intro.isPlaying;

		Press("space");
		Press("space");   // once it swings, another press starts nothing
		// Two presses, yet exactly one metronome sound.
		Assert.Single(Regex.Matches(Play.Output, @"\[sound\] soundStartMetronome"));
		float swing = 0;
		Assert.True(Play.Until(() => {
			// DeltaAngle maps the Euler x into -180..180, so a pendulum at 315 counts as -45 and
			// adds 45 to the peak.
			swing = Math.Max(swing, Math.Abs(Mathf.DeltaAngle(0, pendel.eulerAngles.x)));
			return Play.Output.Contains("| music |");
		}, 17));
		Assert.InRange(swing, 44, 46);
		Assert.False(intro.isPlaying);
		// The five words must appear in this order.
		InOrder("| please |", "| bring |", "| back |", "| the |", "| music |");
		Assert.Contains("[screen] fade(0.0,0.0,0.0,1.0) | music |", Play.Output);

		// Last, as Host.Run stops for good once the program is to quit.
		Assert.False(Host.QuitRequested);
		Click(GameObject.Find("OptionExit"));
		Assert.True(Host.QuitRequested);
		// The same click that requests the quit also leads to LevelDesign within three seconds.
		Assert.True(Play.UntilPrinted("[scene] LevelDesign", 3));
		Assert.True(introPlayed, "soundIntro was not playing on the title");
	}

	[Fact]
	public void LevelOpensWithTheCutSceneTheTurnAndTheWalkInstruction()
	{
		Play.Load("LevelDesign");
		Transform cam = Camera.main.transform;
		Renderer instruction = GameObject.Find("instructionPanel").renderer;
		Assert.True(Play.UntilPrinted("how did I end up here?", 4));
		Assert.Contains("[screen] fade(0.0,0.0,0.0,1.0) | energyBar | cutSceneBar | cutSceneBar", Play.Output);
		Assert.Contains("cutSceneBar | cutSceneBar", LastScreen());
		// Controls stay locked while the cut-scene bars are up.
		Assert.True(Logic.lockControls);
		float yaw = cam.eulerAngles.y;

		Assert.True(Play.UntilPrinted("violin, where have I lost you?", 8));
		// 1.5 s of frames at a manual mouse x of 0.5 (2.5 degrees a frame)
		Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), -173.5f, -171.5f);
		Assert.DoesNotContain("cutSceneBar", LastScreen());
		Assert.DoesNotContain("fade(", LastScreen());
		Assert.False(Logic.lockControls);

		Assert.True(Play.Until(() => instruction.enabled, 1));
		Assert.Contains("instructionWalk", LastScreen());
		Stopwatch shown = Stopwatch.StartNew();
		// The stopwatch measures how long the walk instruction stays enabled, which must be
		// between 6.4 and 7 seconds.
		Assert.True(Play.Until(() => !instruction.enabled, 8));
		Assert.InRange(shown.Elapsed.TotalSeconds, 6.4, 7.0);
		Assert.DoesNotContain("instructionWalk", LastScreen());
	}

	[Fact]
	public void PlayerWalksTurnsJumpsRespawnsAfterAFallAndStopsAtAWall()
	{
		Player1 p1 = Level();
		Transform t = p1.transform;
		Vector3 start = t.position;
		Hold("w", 25);
		Assert.InRange(t.position.z - start.z, 2.9f, 3.1f);   // 6 units a second for half a second
		Assert.InRange(t.position.x - start.x, -0.01f, 0.01f);
		Assert.Contains("[sound] soundWalkGround", Play.Output);

		Hold("d", 50);   // 1.8 degrees a physics step: a quarter turn to the east
		Assert.InRange(t.eulerAngles.y, 89, 91);

		float ground = t.position.y;
		Press("space");
		Assert.Contains("[sound] soundJump", Play.Output);
		// The jump must rise more than 1.5 above the ground within a second, then land back at the
		// same height within two.
		Assert.True(Play.Until(() => t.position.y > ground + 1.5f, 1));
		Assert.False(p1.IsPlayerOnGround());
		Assert.True(Play.Until(() => p1.IsPlayerOnGround() && Math.Abs(t.position.y - ground) < 0.01f, 2));

		// East off the street: below y 35 the screen fades out and she comes back at the respawn point.
		Input.SetKey("w", true);
		Assert.True(Play.Until(() => t.position.y < 35, 3));
		Input.SetKey("w", false);
		// The respawn point; she must end within half a unit of it.
		Vector3 respawn = new Vector3(50.60872f, 55.12621f, 35.15024f);
		Assert.True(Play.Until(() => Vector3.Distance(t.position, respawn) < 0.5f, 3));
		Assert.Contains("falling fadeOut", Play.Output);
		Assert.Contains("[sound] soundRespawn", Play.Output);
		Assert.False(Logic.lockControls);

		// North toward the wall of the main place (its face at z 38): she stops in front of it.
		Hold("a", 50);
		Hold("w", 50);
		Assert.InRange(t.position.z, 37.0f, 37.45f);   // the walk stops 0.7 before it, the body would at 37.5
	}

	[Fact]
	public void CameraFollowsOrbitsWhileAButtonIsHeldAndZoomsWhileTheViolinIsSilent()
	{
		Player1 p1 = Level();
		CameraEngine engine = Camera.main.GetComponent<CameraEngine>();
		Transform cam = Camera.main.transform;
		// The camera's offset from the point engine.height above the player, which should keep its
		// direction and length while she walks.
		Func<Vector3> offset = () => cam.position - (p1.transform.position + Vector3.up * engine.height);
		Vector3 before = offset(), from = p1.transform.position;
		Hold("w", 20);
		Assert.True(p1.transform.position.z - from.z > 2);
		Assert.True(Vector3.Distance(before, offset()) < 0.01f);
		Assert.InRange(offset().magnitude, engine.distance - 0.01f, engine.distance + 0.01f);

		float yaw = cam.eulerAngles.y;
		Input.SetAxis("Mouse X", 1);
		Host.Step();
		// Mouse X without the right button held must not turn the camera.
		Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), -0.01f, 0.01f);
		Input.SetMouseButton(1, true);
		for (int i = 0; i < 10; i++) Host.Step();
		Input.SetMouseButton(1, false);
		Input.SetAxis("Mouse X", 0);
		Host.Step();
		// The extra step after release must add nothing, so the 50 degrees come from the ten held
		// frames alone.
		Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 49.5f, 50.5f);   // 5 degrees a frame

		float distance = offset().magnitude;
		Scroll(0.1f);
		// A scroll of 0.1 moves the camera 0.5 farther out, and -0.1 brings it back.
		Assert.InRange(offset().magnitude, distance + 0.49f, distance + 0.51f);
		Scroll(-0.1f);
		Assert.InRange(offset().magnitude, distance - 0.01f, distance + 0.01f);

		Input.SetKey("left shift", true);
		Assert.True(Play.Until(() => Logic.playingViolin, 1));
		Scroll(0.1f);
		Host.Step();
		// While the violin plays, scrolling leaves the distance unchanged.
		Assert.InRange(offset().magnitude, distance - 0.01f, distance + 0.01f);
		Assert.True(Camera.main.fieldOfView > 60.5f);   // eases toward 85 while she plays
		Input.SetKey("left shift", false);
		Assert.True(Play.Until(() => !Logic.playingViolin, 1));
	}

	[Fact]
	public void PauseMenuOpensWithEscapeAndItsOptionsAct()
	{
		Level();
		Menu menu = GameObject.Find("Menu").GetComponent<Menu>();
		GameObject controls = GameObject.Find("OptionControls");
		menu.windowLerp = 0.5f;   // Menu's own default: window and overlay ease 1% a physics step
		Press("escape");
		Assert.Equal(MenuState.Open, menu.state);
		Assert.True(Logic.lockControls);
		Assert.False(OnScreen(controls));
		Assert.True(Play.Until(() => OnScreen(controls), 5));   // the window slides in
		Assert.True(menu.backgroundOverlay.activeInHierarchy);
		Assert.Contains("menuOverlay", LastScreen());
		// Escape opens the menu at once, but the game only pauses once the overlay has eased in.
		Assert.True(Play.Until(() => Time.timeScale < 0.001f, 10));   // the overlay is in: the game pauses

		Click(controls);
		Assert.Contains("controlsKeyboard", LastScreen());
		Click(GameObject.Find("OptionMusic"));
		Assert.True(AudioListener.pause);
		Click(GameObject.Find("OptionMusic"));
		Assert.False(AudioListener.pause);
		Press("escape");
		// Closing the menu restores the time scale at once, while the icon and overlay change over
		// later frames.
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Until(() => menu.iconMenu.activeSelf && !menu.backgroundOverlay.activeSelf, 10));

		Press("escape");
		Assert.True(Play.Until(() => OnScreen(GameObject.Find("OptionExit")), 5));
		Click(GameObject.Find("OptionExit"));
		Assert.True(Play.UntilPrinted("[scene] Start", 1));
	}

	[Fact]
	public void PWritesAScreenshot()
	{
		Play.Load("Start");
		Press("p");
		Match shot = Regex.Match(Play.Output, @"\[screenshot\] (Screenshot_[-_0-9]+\.png) ");
		Assert.True(shot.Success);
		try
		{
			// The saved file must begin with the first four bytes of the PNG signature.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot.Groups[1].Value).Take(4));
		}
		finally
		{
			// Runs even when the check fails, so no screenshot is left behind.
			File.Delete(shot.Groups[1].Value);
		}
	}

	[Fact]
	public void IdleLevelGoesBackToStart()
	{
		Level();
		Input.SetKey("w", true);
		Host.Step();
		Host.Step();
		// The timeout is lowered after two frames with w held, and the idle time is measured from
		// the release.
		GameObject.Find("Init").GetComponent<Init>().resetToMenuTimeout = 2;
		Input.SetKey("w", false);
		Stopwatch idle = Stopwatch.StartNew();
		Assert.True(Play.UntilPrinted("[scene] Start", 4));
		Assert.InRange(idle.Elapsed.TotalSeconds, 1.9, 2.6);
		Assert.Contains("Reset to Menu....", Play.Output);
	}

	// Frame by frame, not Host.Run (which stops once Application.Quit was called).
	static void Hold(string key, int frames)
	{
		Input.SetKey(key, true);
		for (int i = 0; i < frames; i++) Host.Step();
		Input.SetKey(key, false);
		// One more step after release, so the key-up is seen in a frame of its own.
		Host.Step();
	}

	static void Click(GameObject target)
	{
		// Aims at the projected centre of the target's collider; press and release fall on
		// separate frames.
		Input.mousePosition = Camera.main.WorldToScreenPoint(target.collider.bounds.center);
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
	}

	static bool OnScreen(GameObject target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.collider.bounds.center);
		// The point must lie in front of the camera and strictly inside the screen.
		return p.z > 0 && p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < Screen.height;
	}

	static string LastScreen()
	{
		// Takes the newest [screen] line and drops the carriage return of CRLF output; Last throws
		// if there is no such line.
		return Play.Output.Split('\n').Last(l => l.StartsWith("[screen]")).TrimEnd('\r');
	}
}
