/*
 * Blocks the calling thread, sleeping in fixed slices, until the given milliseconds have passed
 * since a TickCount reading.
 */
using System.Threading;

namespace JaldeNia.Threading
{
	public static class ThreadingHelpers
	{
		public static void WaitForAtleast(int startMillisecondCount, int waitForMilliseconds, int sleepForMilliseconds)
		{
			while (true)
			{
				int environmentTickCount = System.Environment.TickCount;
				int elapsed = environmentTickCount - startMillisecondCount;
				// A negative difference is recomputed as start's distance to int.MaxValue plus
				// now's distance from int.MinValue.
				if (elapsed < 0)
				{
					elapsed = int.MaxValue - startMillisecondCount + (environmentTickCount - int.MinValue);
				}
				if (elapsed >= waitForMilliseconds)
				{
					break;
				}
				Thread.Sleep(sleepForMilliseconds);
			}
		}
	}
}
