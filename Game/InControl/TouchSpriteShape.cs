namespace InControl
{
	// @cond nodoc
	public enum TouchSpriteShape
	{
		/// <summary>
		/// Outline used to draw a touch sprite.
		/// </summary>
		Oval,
		Rectangle
	}
	// @endcond
}
