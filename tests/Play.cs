using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the one stand-in world that every test shares, and keeps what it printed.
/// </summary>
static class Play
{
	static readonly StringWriter output = new StringWriter();
	static readonly TextWriter synced = TextWriter.Synchronized(output);

	static Play()
	{
		Host.Out = synced;
	}

	/// <summary>What was printed since the last Load.</summary>
	public static string Output
	{
		get { lock (synced) return output.ToString(); }
	}

	/// <summary>Loads a registered scene and steps the frame that builds it.</summary>
	public static void Load(string scene)
	{
		lock (synced) output.GetStringBuilder().Clear();
		Application.LoadLevel(scene);
		Host.Step();
	}

	/// <summary>Runs frames until the condition holds; false when the seconds of game time run out first.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Time.unscaledDeltaTime)
		{
			if (condition()) return true;
			Host.Step();
		}
		return condition();
	}

	/// <summary>Runs frames until the output holds the text.</summary>
	public static bool UntilPrinted(string text, float seconds)
	{
		return Until(() => Output.Contains(text), seconds);
	}

	/// <summary>Holds a key for that many seconds of frames.</summary>
	public static void Hold(string key, float seconds)
	{
		Input.SetKey(key, true);
		Until(() => false, seconds);
		Input.SetKey(key, false);
		Host.Step();
	}
}

/// <summary>
/// A test of the start's scenes. The game keeps static state across scene loads, as in Unity: what a
/// test before may have left is reset here.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		Scenes.Register();
		Syrinex.Threads.KillAllThreads();
		Logic.activePlayer = PlayerName.Player1;
		Logic.playingViolin = false;
		AudioListener.pause = false;
		Time.timeScale = 1;
		Syrinex.Input.lastInput = DateTime.Now;   // the level's idle reset counts from the last input
	}

	// Timer waits of this level would otherwise run in a later load; a failed test may hold keys.
	public void Dispose()
	{
		Syrinex.Threads.KillAllThreads();
		foreach (string key in new[] { "w", "a", "s", "d", "left shift", "r" }) Input.SetKey(key, false);
	}

	// The level without its opening (Player1's moveToStartPos off, as the inspector may set it),
	// once Player1 stands on the ground.
	protected static Player1 Level()
	{
		Play.Load("LevelDesign");
		Player1 p1 = GameObject.Find("Player1").GetComponent<Player1>();
		p1.moveToStartPos = false;
		Assert.True(Play.Until(p1.IsPlayerOnGround, 1));
		return p1;
	}

	// The texts appear in this order in what was printed.
	protected static void InOrder(params string[] texts)
	{
		int at = 0;
		foreach (string text in texts)
		{
			int next = Play.Output.IndexOf(text, at, StringComparison.Ordinal);
			Assert.True(next >= at, "not in order: " + text);
			at = next;
		}
	}

	protected static void Press(string key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
	}

	protected static void Scroll(float amount)
	{
		Input.SetAxis("Mouse ScrollWheel", amount);
		Host.Step();
		Input.SetAxis("Mouse ScrollWheel", 0);
	}
}
