using System;

namespace JaldeNia.Math
{
	public static class MathHelpers
	{
		/// <summary>
		/// Returns 2 raised to the given power, e.g. 3 gives 8.
		/// </summary>
		public static int PowerOfTwo(int exponent)
		{
			return 1 << exponent;
		}
	}
}
