/*
 * Log entry pairing message text with an info, warning or error level.
 */
namespace InControl
{
	// @cond nodoc
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}


	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
	// @endcond
}
