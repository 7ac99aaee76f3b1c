// Stand-in for the InControl input library (the real library is not shipped here): device profiles, their mappings and the key sources.
using System;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Ties a source to a control. A mapping that sets no Target drives LeftStickX.
	/// </summary>
	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
	}


	/// <summary>
	/// Describes a device: where it is offered and which sources drive which controls.
	/// </summary>
	public abstract class UnityInputDeviceProfile
	{
		public string Name;
		public string Meta;
		public string[] SupportedPlatforms;
		public float Sensitivity = 1.0f;
		public float LowerDeadZone = 0.2f;
		public float UpperDeadZone = 0.9f;
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

		public bool IsSupportedOn( string platform )
		{
			if (SupportedPlatforms == null)
			{
				return false;
			}
			foreach (var name in SupportedPlatforms)
			{
				if (string.Equals( name, platform, StringComparison.OrdinalIgnoreCase ))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An analog value through the dead zones: below LowerDeadZone it is 0, between the zones it is
		/// scaled to 0..1, above UpperDeadZone it is 1; the sign is kept, then Sensitivity applies.
		/// </summary>
		public float ApplyDeadZones( float value )
		{
			float size = Math.Abs( value );
			if (size < LowerDeadZone)
			{
				return 0.0f;
			}
			float range = UpperDeadZone - LowerDeadZone;
			float scaled = range > 0.0f ? Math.Min( (size - LowerDeadZone) / range, 1.0f ) : 1.0f;
			return Math.Sign( value ) * scaled * Sensitivity;
		}

		protected static InputControlSource KeyCodeButton( KeyCode key )
		{
			return new KeyButtonSource( key );
		}

		protected static InputControlSource KeyCodeAxis( KeyCode negative, KeyCode positive )
		{
			return new KeyAxisSource( negative, positive );
		}
	}


	/// <summary>
	/// One key: 1 while held, else 0.
	/// </summary>
	public class KeyButtonSource : InputControlSource
	{
		readonly KeyCode key;

		public KeyButtonSource( KeyCode key )
		{
			this.key = key;
		}

		public float GetValue( InputDevice inputDevice )
		{
			return GetState( inputDevice ) ? 1.0f : 0.0f;
		}

		public bool GetState( InputDevice inputDevice )
		{
			return UnityEngine.Input.GetKey( key );
		}
	}


	/// <summary>
	/// Two keys as an axis: the negative key gives -1, the positive +1, both or neither 0.
	/// </summary>
	public class KeyAxisSource : InputControlSource
	{
		readonly KeyCode negative;
		readonly KeyCode positive;

		public KeyAxisSource( KeyCode negative, KeyCode positive )
		{
			this.negative = negative;
			this.positive = positive;
		}

		public float GetValue( InputDevice inputDevice )
		{
			float value = 0.0f;
			if (UnityEngine.Input.GetKey( negative ))
			{
				value -= 1.0f;
			}
			if (UnityEngine.Input.GetKey( positive ))
			{
				value += 1.0f;
			}
			return value;
		}

		public bool GetState( InputDevice inputDevice )
		{
			return GetValue( inputDevice ) != 0.0f;
		}
	}


	/// <summary>
	/// A device made from a profile: each frame it reads the profile's mappings into its controls.
	/// Where several mappings drive one control, the value of the largest size wins.
	/// </summary>
	public class UnityInputDevice : InputDevice
	{
		public readonly UnityInputDeviceProfile Profile;

		public UnityInputDevice( UnityInputDeviceProfile profile ) : base( profile.Name )
		{
			Profile = profile;
		}

		protected override void ReadValues( float[] values )
		{
			if (Profile.ButtonMappings != null)
			{
				foreach (var mapping in Profile.ButtonMappings)
				{
					if (mapping != null && mapping.Source != null)
					{
						Merge( values, mapping.Target, mapping.Source.GetState( this ) ? 1.0f : 0.0f );
					}
				}
			}
			if (Profile.AnalogMappings != null)
			{
				foreach (var mapping in Profile.AnalogMappings)
				{
					if (mapping != null && mapping.Source != null)
					{
						Merge( values, mapping.Target, Profile.ApplyDeadZones( mapping.Source.GetValue( this ) ) );
					}
				}
			}
		}

		static void Merge( float[] values, InputControlType target, float value )
		{
			if (Math.Abs( value ) > Math.Abs( values[(int) target] ))
			{
				values[(int) target] = value;
			}
		}
	}
}
