using System;

namespace JaldeNia.Math
{
	/// <summary>
	/// Small numeric helpers.
	/// </summary>
	public static class MathHelpers
	{
		/// <summary>
		/// Returns the largest of the given values.
		/// </summary>
		/// <param name="values">One or more values.</param>
		public static int Max(params int[] values)
		{
			if (values == null || values.Length == 0)
				throw new ArgumentException("At least one value is required.", nameof(values));

			int max = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > max)
					max = values[i];
			}
			return max;
		}

		/// <summary>
		/// Returns 2 raised to the given power (0 to 30), i.e. an int with only that bit set.
		/// </summary>
		public static int PowerOfTwo(int power)
		{
			if (power < 0 || power > 30)
				throw new ArgumentOutOfRangeException(nameof(power));

			return 1 << power;
		}
	}
}
