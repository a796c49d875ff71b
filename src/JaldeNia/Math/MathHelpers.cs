namespace JaldeNia.Math
{
	/// <summary>
	/// Small integer helpers.
	/// </summary>
	public static class MathHelpers
	{
		/// <summary>
		/// Returns the largest of the given values.
		/// </summary>
		public static int Max(params int[] values)
		{
			int max = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > max)
				{
					max = values[i];
				}
			}
			return max;
		}

		/// <summary>
		/// Returns 2 raised to the given power, as a bit mask with that bit set.
		/// </summary>
		public static int PowerOfTwo(int power)
		{
			return 1 << power;
		}
	}
}
