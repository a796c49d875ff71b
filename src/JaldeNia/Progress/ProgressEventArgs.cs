/*
 * Event data that carries an integer progress value fixed at construction.
 */
using System;

namespace JaldeNia.Progress
{
	public class ProgressEventArgs : EventArgs
	{
		public int Value { get; private set; }

		public ProgressEventArgs(int value)
		{
			Value = value;
		}
	}
}
