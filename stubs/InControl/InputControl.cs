// Stand-in for the InControl input library (the real library is not shipped here): one control of a device.
namespace InControl
{
	/// <summary>
	/// A control's value this frame and last frame; a control counts as pressed while its value is not 0.
	/// </summary>
	public class InputControl
	{
		public readonly InputControlType Target;

		float value;
		bool state;
		bool lastState;

		public InputControl( InputControlType target )
		{
			Target = target;
		}

		public float Value { get { return value; } }
		public bool IsPressed { get { return state; } }
		public bool WasPressed { get { return state && !lastState; } }
		public bool WasReleased { get { return !state && lastState; } }

		/// <summary>
		/// Takes the value of a new frame; returns true when it differs from the last one.
		/// </summary>
		internal bool Commit( float newValue )
		{
			bool changed = newValue != value;
			lastState = state;
			value = newValue;
			state = newValue != 0.0f;
			return changed;
		}

		public static implicit operator float( InputControl control )
		{
			return control.Value;
		}

		public static implicit operator bool( InputControl control )
		{
			return control.IsPressed;
		}
	}
}
