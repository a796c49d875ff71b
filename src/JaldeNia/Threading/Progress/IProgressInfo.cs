/*
 * Contract with settable progress Value and Total and a read-only completion flag.
 */
using JaldeNia.Progress;
using System;

namespace JaldeNia.Threading.Progress
{
    public interface IProgressInfo
    {
        int Value { get; set; }
        int Total { get; set; }
        bool IsCompleted { get; }
    }
}
