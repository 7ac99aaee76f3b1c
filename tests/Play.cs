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
