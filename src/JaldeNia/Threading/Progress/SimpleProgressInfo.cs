/*
 * A mutable progress pair of a current value and a total, compared and hashed by those two
 * numbers.
 */
using System;

namespace JaldeNia.Threading.Progress
{
	public class SimpleProgressInfo : IProgressInfo, IEquatable<SimpleProgressInfo>
	{
		public int Value { get; set; }

		public int Total { get; set; }

		/// <summary>
		/// A default instance, 0 of 0, already counts as completed.
		/// </summary>
		public bool IsCompleted => Value >= Total;

		public SimpleProgressInfo()
		{
		}

		public SimpleProgressInfo(int value, int total)
		{
			Value = value;
			Total = total;
		}

		public bool Equals(SimpleProgressInfo other)
		{
			if (other == null)
			{
				return false;
			}
			if (this == other)
			{
				return true;
			}
			return Value == other.Value && Total == other.Total;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((SimpleProgressInfo)obj);
		}

		public override int GetHashCode()
		{
			// Multiplication binds before XOR: Value 2 and Total 5 give 794 ^ 5 = 799.
			return Value * 397 ^ Total;
		}
	}
}
