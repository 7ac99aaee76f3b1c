/*
 * Reads one input as a value or a pressed state per device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );
		bool GetState( InputDevice inputDevice );
	}
}
