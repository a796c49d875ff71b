/*
 * Holds one plain SynchronizationContext instance shared across the process.
 */
using System.Threading;

namespace JaldeNia.Threading.Progress
{
	internal static class ProgressStatics
	{
		internal static readonly SynchronizationContext DefaultContext = new SynchronizationContext();
	}
}
