using UnityEngine;
using System;
using System.Collections.Generic;

namespace Syrinex {
	/// <summary>
	/// Named inputs: each name reads through the function registered for it. An unknown name reads
	/// 0, false or a zero vector.
	/// </summary>
	public static class Input
	{
		/// <summary>When an input last read as active (a button true, an axis not 0); set when the
		/// first input is registered.</summary>
		public static DateTime lastInput;

		static readonly Dictionary<string, Func<float>> axes = new Dictionary<string, Func<float>>();
		static readonly Dictionary<string, Func<bool>> buttons = new Dictionary<string, Func<bool>>();
		static readonly Dictionary<string, Func<Vector2>> joysticks = new Dictionary<string, Func<Vector2>>();
		static bool registered;

		static void Registered()
		{
			if (registered) return;
			registered = true;
			lastInput = DateTime.Now;
		}

		public static void AddAxis(string name, Func<float> read)
		{
			Registered();
			axes[name] = read;
		}

		public static void AddButton(string name, Func<bool> read)
		{
			Registered();
			buttons[name] = read;
		}

		public static void AddJoystick(string name, Func<Vector2> read)
		{
			Registered();
			joysticks[name] = read;
		}

		public static float GetAxis(string name)
		{
			Func<float> read;
			if (!axes.TryGetValue(name, out read)) return 0;
			float value = read();
			if (value != 0) lastInput = DateTime.Now;
			return value;
		}

		public static bool GetButton(string name)
		{
			Func<bool> read;
			if (!buttons.TryGetValue(name, out read)) return false;
			bool value = read();
			if (value) lastInput = DateTime.Now;
			return value;
		}

		/// <summary>A joystick (or the mouse position) is read only; it does not count as input.</summary>
		public static Vector2 GetJoystick(string name)
		{
			Func<Vector2> read;
			if (!joysticks.TryGetValue(name, out read)) return Vector2.zero;
			return read();
		}
	}
}
