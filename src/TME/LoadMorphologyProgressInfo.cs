using System;

using JaldeNia.Threading.Progress;

namespace TME
{
    /// <summary>
    /// Contains information about completed morphology loading steps.
    /// </summary>
    public class LoadMorphologyProgressInfo : IProgressInfo
    {
        /// <summary>
        /// Last batch processing event that triggered reporting.
        /// </summary>
        public LoadMorphologyProgressEvent Event { get; set; }

        /// <summary>
        /// Error thrown, if any.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Term just processed or <c>null</c> if background worker finished.
        /// </summary>
        public string Term { get; set; }

        /// <summary>
        /// Indicates if operation is completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                // With the default Total of 0, the operation reads as completed at once; e.g.
                // Value 0 and Total 0 give true.
                return Value >= Total;
            }
        }

        #region IProgressInfo Members

        /// <summary>
        /// The amount completed so far.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Total amount to perform.
        /// </summary>
        public int Total { get; set; }

        #endregion
    }
}
