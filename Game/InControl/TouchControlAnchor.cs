/*
 * Nine screen anchor positions: corners, edge centres and centre.
 */
namespace InControl
{
	// @cond nodoc
	public enum TouchControlAnchor
	{
		TopLeft,
		CenterLeft,
		BottomLeft,
		TopCenter,
		Center,
		BottomCenter,
		TopRight,
		CenterRight,
		BottomRight
	}
	// @endcond
}
