/*
 * Event data that carries a step index fixed at construction.
 */
using System;

namespace JaldeNia.Progress
{
	public class NewStepEventArgs : EventArgs
	{
		public int StepIndex { get; private set; }

		public NewStepEventArgs(int stepIndex)
		{
			StepIndex = stepIndex;
		}
	}
}
