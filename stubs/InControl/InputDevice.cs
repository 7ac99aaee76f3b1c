// Stand-in for the InControl input library (the real library is not shipped here): a device and its controls.
using System;

namespace InControl
{
	/// <summary>
	/// A set of controls, one per InputControlType. Each frame InputManager asks the device for its
	/// new values (ReadValues) and commits them.
	/// </summary>
	public class InputDevice
	{
		public readonly string Name;

		readonly InputControl[] controls;

		/// <summary>The frame of the latest change of any control; -1 before any.</summary>
		internal int LastInputFrame = -1;

		public InputDevice( string name )
		{
			Name = name;
			var types = (InputControlType[]) Enum.GetValues( typeof( InputControlType ) );
			controls = new InputControl[types.Length];
			foreach (var type in types)
			{
				controls[(int) type] = new InputControl( type );
			}
		}

		public InputControl GetControl( InputControlType type )
		{
			return controls[(int) type];
		}

		public InputControl LeftStickX { get { return GetControl( InputControlType.LeftStickX ); } }
		public InputControl LeftStickY { get { return GetControl( InputControlType.LeftStickY ); } }
		public InputControl RightStickX { get { return GetControl( InputControlType.RightStickX ); } }
		public InputControl RightStickY { get { return GetControl( InputControlType.RightStickY ); } }
		public InputControl DPadY { get { return GetControl( InputControlType.DPadY ); } }
		public InputControl LeftTrigger { get { return GetControl( InputControlType.LeftTrigger ); } }
		public InputControl RightTrigger { get { return GetControl( InputControlType.RightTrigger ); } }
		public InputControl Action1 { get { return GetControl( InputControlType.Action1 ); } }
		public InputControl Action3 { get { return GetControl( InputControlType.Action3 ); } }
		public bool MenuWasPressed { get { return GetControl( InputControlType.Menu ).WasPressed; } }

		/// <summary>
		/// Fills values (indexed by InputControlType) with this frame's input. A plain device has none.
		/// </summary>
		protected virtual void ReadValues( float[] values )
		{
		}

		internal void Update( int frame )
		{
			var values = new float[controls.Length];
			ReadValues( values );
			for (int i = 0; i < controls.Length; i++)
			{
				if (controls[i].Commit( values[i] ))
				{
					LastInputFrame = frame;
				}
			}
		}
	}


	/// <summary>
	/// A gamepad that the host attaches with InputManager.AttachDevice and drives by control name
	/// (an InputControlType name: "Action1", "Menu", "LeftStickY", ...). A value holds until it is set again.
	/// </summary>
	public class GamepadStandIn : InputDevice
	{
		readonly float[] held = new float[Enum.GetValues( typeof( InputControlType ) ).Length];

		public GamepadStandIn() : base( "Gamepad" )
		{
		}

		public void Set( string control, float value )
		{
			InputControlType type;
			if (!Enum.TryParse( control, true, out type ) || !Enum.IsDefined( typeof( InputControlType ), type ))
			{
				throw new ArgumentException( "No gamepad control named " + control );
			}
			lock (held)
			{
				held[(int) type] = Math.Clamp( value, -1.0f, 1.0f );
			}
		}

		protected override void ReadValues( float[] values )
		{
			lock (held)
			{
				Array.Copy( held, values, held.Length );
			}
		}
	}
}
