/*
 * Event data reporting whether a variable part is expanded and where it now starts; both values
 * are set only at construction.
 */
using System;

namespace TME {
	public class VariablePartChangeEventArgs : EventArgs {
		public VariablePartChangeEventArgs(bool isExpanded, int newVariablePartStart) {
			IsExpanded = isExpanded;
			NewVariablePartStart = newVariablePartStart;
		}

		public bool IsExpanded { get; private set; }
		public int NewVariablePartStart { get; private set; }
	}
}
