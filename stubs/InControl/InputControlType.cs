// Stand-in for the InControl input library (the real library is not shipped here): the control names and the AutoDiscover mark.
using System;

namespace InControl
{
	/// <summary>
	/// The controls a device has. LeftStickX comes first, so a mapping that sets no Target drives it.
	/// </summary>
	public enum InputControlType
	{
		LeftStickX,
		LeftStickY,
		RightStickX,
		RightStickY,
		DPadY,
		LeftTrigger,
		RightTrigger,
		Action1,
		Action3,
		Menu
	}


	/// <summary>
	/// Marks a profile class that InputManager finds by reflection and makes a device of.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class AutoDiscover : Attribute
	{
	}
}
