using System;
using System.Collections.Generic;

namespace JaldeNia.Progress
{
	/// <summary>
	/// Progress of an operation made of several steps run one after another, each with its own
	/// count and its own share of the whole. Events are raised on the calling thread.
	/// </summary>
	public class MultiStepProgress
	{
		private readonly List<ProgressStep> _steps = new List<ProgressStep>();
		private int _currentIndex = -1;

		/// <summary>
		/// Raised when the current step's value moves (throttled by the step's NotificationSize);
		/// the argument holds the step's value.
		/// </summary>
		public event EventHandler<ProgressEventArgs> ProgressChanged;

		/// <summary>
		/// Raised by FirstStep and NextStep with the index of the step that starts.
		/// </summary>
		public event EventHandler<NewStepEventArgs> StepChanged;

		/// <summary>
		/// Appends a step.
		/// </summary>
		public void AddStep(ProgressStep step)
		{
			if (step == null)
				throw new ArgumentNullException(nameof(step));
			step.ProgressChanged += OnStepProgressChanged;
			_steps.Add(step);
		}

		/// <summary>
		/// Starts the first step.
		/// </summary>
		public void FirstStep()
		{
			if (_steps.Count == 0)
				throw new InvalidOperationException("No steps have been added.");
			StartStep(0);
		}

		/// <summary>
		/// Completes the current step and starts the next one.
		/// </summary>
		public void NextStep()
		{
			if (_currentIndex + 1 >= _steps.Count)
				throw new InvalidOperationException("There is no next step.");
			StartStep(_currentIndex + 1);
		}

		/// <summary>
		/// Sets the count that completes the current step.
		/// </summary>
		public void SetCurrentStepTotal(int total)
		{
			CurrentStep.Total = total;
		}

		/// <summary>
		/// Moves the current step's value up to the given value.
		/// </summary>
		public void IncrementUpTo(int value)
		{
			CurrentStep.IncrementUpTo(value);
		}

		/// <summary>
		/// Returns the progress of the whole operation in whole percent when the current step
		/// stands at the given value: the shares of the steps before it plus the current step's
		/// share times value / Total.
		/// </summary>
		public int GetTotalPercentInt(int value)
		{
			if (_currentIndex < 0)
				return 0;

			double percent = 0.0;
			for (int i = 0; i < _currentIndex; i++)
				percent += GetStepShare(i);
			percent += GetStepShare(_currentIndex) * CurrentStep.GetTotalPercentDouble(value) / 100.0;

			return System.Math.Min(100, Convert.ToInt32(System.Math.Floor(percent + 0.5)));
		}

		private ProgressStep CurrentStep
		{
			get
			{
				if (_currentIndex < 0)
					throw new InvalidOperationException("No step has been started.");
				return _steps[_currentIndex];
			}
		}

		private void StartStep(int index)
		{
			_currentIndex = index;
			StepChanged?.Invoke(this, new NewStepEventArgs(index));
		}

		private double GetStepShare(int index)
		{
			if (_steps[index].PercentOfTotal.HasValue)
				return _steps[index].PercentOfTotal.Value;

			// Steps without a share split what the others leave.
			double assigned = 0.0;
			int unassigned = 0;
			foreach (ProgressStep step in _steps)
			{
				if (step.PercentOfTotal.HasValue)
					assigned += step.PercentOfTotal.Value;
				else
					unassigned++;
			}
			return System.Math.Max(0.0, 100.0 - assigned) / unassigned;
		}

		private void OnStepProgressChanged(object sender, ProgressEventArgs e)
		{
			if (_currentIndex >= 0 && sender == _steps[_currentIndex])
				ProgressChanged?.Invoke(this, e);
		}
	}
}
