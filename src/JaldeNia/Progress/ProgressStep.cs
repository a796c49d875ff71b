using System;

namespace JaldeNia.Progress
{
	/// <summary>
	/// One step of a <see cref="MultiStepProgress"/>: a counter from 0 to Total that takes
	/// PercentOfTotal percent of the whole operation.
	/// </summary>
	public class ProgressStep : ISimpleProgress
	{
		private int _total;
		private int _lastNotifiedValue;

		/// <summary>
		/// Raised when Value has moved on by at least NotificationSize since the last report, or
		/// has reached Total.
		/// </summary>
		internal event EventHandler<ProgressEventArgs> ProgressChanged;

		/// <summary>
		/// A name that identifies the step.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// The step's share of the whole operation, in percent. A step left without a share
		/// (null) gets an equal part of what the other steps leave of 100.
		/// </summary>
		public double? PercentOfTotal { get; set; }

		/// <summary>
		/// How far Value must move before ProgressChanged is raised again; 1 or less reports every
		/// change.
		/// </summary>
		public int NotificationSize { get; set; }

		/// <summary>
		/// The current position, from 0 to Total.
		/// </summary>
		public int Value { get; private set; }

		/// <summary>
		/// The count that completes the step. Setting it starts the step again from 0.
		/// </summary>
		public int Total
		{
			get { return _total; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value));
				_total = value;
				Value = 0;
				_lastNotifiedValue = 0;
			}
		}

		/// <summary>
		/// Sets NotificationSize to the given percentage of Total (at least 1).
		/// </summary>
		public void SetNotificationSizePercent(double percent)
		{
			NotificationSize = System.Math.Max(1, (int)(_total * percent / 100.0));
		}

		/// <summary>
		/// Returns how much of this step the given value is, in whole percent.
		/// </summary>
		public int GetTotalPercentInt(int value)
		{
			return Convert.ToInt32(GetTotalPercentDouble(value));
		}

		/// <summary>
		/// Returns how much of this step the given value is, in percent (0 while Total is 0).
		/// </summary>
		public double GetTotalPercentDouble(int value)
		{
			if (_total <= 0)
				return 0.0;
			return System.Math.Min(value, _total) * 100.0 / _total;
		}

		/// <summary>
		/// Moves Value on by one.
		/// </summary>
		public void Increment()
		{
			IncrementBy(1);
		}

		/// <summary>
		/// Moves Value up to newValue; a lower value leaves it where it is.
		/// </summary>
		public void IncrementUpTo(int newValue)
		{
			if (newValue > Value)
				IncrementBy(newValue - Value);
		}

		/// <summary>
		/// Moves Value to Total.
		/// </summary>
		public void IncrementToEnd()
		{
			IncrementUpTo(_total);
		}

		/// <summary>
		/// Moves Value on by the given size, never past Total once a Total is set.
		/// </summary>
		public void IncrementBy(int incrementSize)
		{
			if (incrementSize <= 0)
				return;

			int newValue = Value + incrementSize;
			if (_total > 0 && newValue > _total)
				newValue = _total;
			if (newValue == Value)
				return;
			Value = newValue;

			if (Value - _lastNotifiedValue >= System.Math.Max(1, NotificationSize) || Value == _total)
			{
				_lastNotifiedValue = Value;
				ProgressChanged?.Invoke(this, new ProgressEventArgs(Value));
			}
		}
	}
}
