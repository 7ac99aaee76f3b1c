namespace Syrinex {
	public static class Converter
	{
		/// <summary>
		/// Maps value linearly from the range from1..to1 onto from2..to2, e.g. 50 in 0..100 onto
		/// 2..1 gives 1.5. Values outside the first range land outside the second.
		/// </summary>
		public static float Remap(float value, float from1, float to1, float from2, float to2)
		{
			return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
		}
	}
}
