namespace InControl
{
	// @cond nodoc
	public enum TouchUnitType
	{
		/// <summary>
		/// Says whether a touch size or position is a percentage or in pixels.
		/// </summary>
		Percent,
		Pixels
	}
	// @endcond
}
