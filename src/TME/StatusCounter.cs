using System.Collections.Generic;

namespace TME
{
    /// <summary>
    /// Keeps one status per key and counts how many keys are in each status, for example the
    /// pattern update type of every term of a project, keyed by term id.
    /// </summary>
    /// <typeparam name="TKey">Type of the keys (term ids).</typeparam>
    /// <typeparam name="TStatus">Type of the statuses counted.</typeparam>
    public class StatusCounter<TKey, TStatus>
    {
        private readonly Dictionary<TKey, TStatus> _statuses = new Dictionary<TKey, TStatus>();
        private readonly Dictionary<TStatus, int> _counts = new Dictionary<TStatus, int>();

        /// <summary>
        /// Gets the number of keys that have a status.
        /// </summary>
        public int Count
        {
            get { return _statuses.Count; }
        }

        /// <summary>
        /// Sets the status of a key, replacing the status it had before.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="status">The new status of the key.</param>
        public void SetStatus(TKey key, TStatus status)
        {
            TStatus oldStatus;
            if (_statuses.TryGetValue(key, out oldStatus))
            {
                _counts[oldStatus]--;
            }

            _statuses[key] = status;

            int count;
            _counts.TryGetValue(status, out count);
            _counts[status] = count + 1;
        }

        /// <summary>
        /// Gets the number of keys in the given status.
        /// </summary>
        /// <param name="status">The status to count.</param>
        /// <returns>The number of keys whose status is <paramref name="status"/>.</returns>
        public int GetCount(TStatus status)
        {
            int count;
            _counts.TryGetValue(status, out count);
            return count;
        }
    }
}
