/*
 * Input profile that maps desktop keys onto InControl's virtual controller. Space, left shift and
 * escape become the action and menu buttons. WASD and the arrow keys each drive the left stick.
 */
using UnityEngine;
using InControl;


[AutoDiscover]
public class KeyboardAndMouseInput : UnityInputDeviceProfile
{
	public KeyboardAndMouseInput()
	{
		Name = "Keyboard/Mouse";
		Meta = "A keyboard and mouse combination profile appropriate for FPS.";

		SupportedPlatforms = new[]
		{
			"Windows",
			"Mac",
			"Linux"
		};


		Sensitivity = 1.0f;
		// Dead zones of 0 and 1 pass the full key range through without clipping.
		LowerDeadZone = 0.0f;
		UpperDeadZone = 1.0f;

		ButtonMappings = new[]
		{
			new InputControlMapping
			{
				Handle = "jump",
				Target = InputControlType.Action1,
				Source = KeyCodeButton( KeyCode.Space )
			},
			new InputControlMapping
			{
				Handle = "music",
				Target = InputControlType.Action3,
				Source = KeyCodeButton( KeyCode.LeftShift )
			},
			new InputControlMapping
			{
				Handle = "menu",
				Target = InputControlType.Menu,
				Source = KeyCodeButton( KeyCode.Escape )
			}
		};


		AnalogMappings = new[]
		{
			new InputControlMapping
			{
				Handle = "Move X",
				Target = InputControlType.LeftStickX,
				Source = KeyCodeAxis( KeyCode.A, KeyCode.D )
			},
			new InputControlMapping
			{
				Handle = "Move Y",
				Target = InputControlType.LeftStickY,
				Source = KeyCodeAxis( KeyCode.S, KeyCode.W )
			},
			new InputControlMapping
			{
				Handle = "Move X Alternate",
				Target = InputControlType.LeftStickX,
				Source = KeyCodeAxis( KeyCode.LeftArrow, KeyCode.RightArrow )
			},
			new InputControlMapping
			{
				Handle = "Move Y Alternate",
				Target = InputControlType.LeftStickY,
				Source = KeyCodeAxis( KeyCode.DownArrow, KeyCode.UpArrow )
			}
		};
	}
}
