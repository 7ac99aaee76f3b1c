// The game's start: the host's part. It registers the scenes, loads "Start" and runs the loop, and it
// is the keyboard, mouse and gamepad: commands typed on standard input run between frames.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using InControl;
using UnityEngine;

static class Program
{
	static GamepadStandIn pad;

	static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("Start");

		var lines = new BlockingCollection<string>();
		var reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		// The end of input quits once the last command is done; Application.Quit quits too.
		while (!Host.QuitRequested)
		{
			string line;
			if (lines.TryTake(out line))
			{
				if (!Run(line.Trim())) break;
			}
			else if (lines.IsCompleted) break;
			else Host.Step();
		}
	}

	/// <summary>Runs one command; false for quit.</summary>
	static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		try
		{
			switch (w[0])
			{
				case "hold":
					Input.SetKey(Key(w, 1, w.Length - 1), true);
					Host.Run(Number(w[w.Length - 1]));
					Input.SetKey(Key(w, 1, w.Length - 1), false);
					Host.Step();
					break;
				case "press":
					Input.SetKey(Key(w, 1, w.Length), true);
					Host.Step();
					Input.SetKey(Key(w, 1, w.Length), false);
					Host.Step();
					break;
				case "down": Input.SetKey(Key(w, 1, w.Length), true); break;
				case "up": Input.SetKey(Key(w, 1, w.Length), false); break;
				case "wait": Host.Run(Number(w[1])); break;
				case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
				case "point": Point(string.Join(" ", w, 1, w.Length - 1)); break;
				case "click": Click(0); break;
				case "rightclick": Click(1); break;
				case "drag":
					Input.SetMouseButton(0, true);
					Input.SetAxis("Mouse X", Number(w[1]));
					Input.SetAxis("Mouse Y", Number(w[2]));
					Host.Run(Number(w[3]));
					Input.SetAxis("Mouse X", 0);
					Input.SetAxis("Mouse Y", 0);
					Input.SetMouseButton(0, false);
					Host.Step();
					break;
				case "scroll":
					Input.SetAxis("Mouse ScrollWheel", Number(w[1]));
					Host.Step();
					Input.SetAxis("Mouse ScrollWheel", 0);
					break;
				case "pad":
					if (pad == null)
					{
						pad = new GamepadStandIn();
						InputManager.AttachDevice(pad);
					}
					pad.Set(w[1], Number(w[2]));
					break;
				case "quit": return false;
				default: Host.Print("unknown command: " + line); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Host.Print("bad command: " + line + " (" + e.Message + ")");
		}
		return true;
	}

	// A key name may be two words (left shift) or quoted ("left shift").
	static string Key(string[] w, int from, int to)
	{
		return string.Join(" ", w, from, to - from).Trim('"');
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Click(int button)
	{
		Input.SetMouseButton(button, true);
		Host.Step();
		Input.SetMouseButton(button, false);
		Host.Step();
	}

	// The pointer over the object's place on screen: its collider's centre, else its renderer's.
	static void Point(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null || Camera.main == null)
		{
			Host.Print("point: no " + name + " in view");
			return;
		}
		Vector3 at = go.collider != null ? go.collider.bounds.center
			: go.renderer != null ? go.renderer.bounds.center : go.transform.position;
		Input.mousePosition = Camera.main.WorldToScreenPoint(at);
	}
}
