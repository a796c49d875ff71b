/*
 * Hands out Morpher users one at a time, so a caller can retry with another user after a failed
 * attempt. The first GetNextUser call returns the initial user; when AutoRetry is on, later calls
 * scan the configured list forward from the initial user's position to the end, then wrap once to
 * the entries before it, returning only users whose IsValid is true. Null means no user is left.
 * Changing any property calls Reset, so the next call starts again with the initial user.
 */
using System;
using System.Collections.Generic;
using JaldeNia.Morphology.Morpher;

namespace TME
{
    public class MorpherUserSelectionManager
    {
        private List<MorpherUser> _configuredUsers;
        private MorpherUser _initialUser;
        private bool _autoRetry;

        /// <summary>
        /// Scan cursor and inclusive upper bound within _configuredUsers; -1 means no position, and
        /// a negative _lastUserIndex disables further retries.
        /// </summary>
        private int _currentUserIndex = -1;
        private int _lastUserIndex = -1;
        private bool _initialUserAttempted;
        private bool _wrappingPerformed;

        public bool AutoRetry
        {
            get { return _autoRetry; }
            set
            {
                _autoRetry = value;
                Reset();
            }
        }

        public List<MorpherUser> ConfiguredUsers
        {
            get { return _configuredUsers; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                _configuredUsers = value;
                Reset();
            }
        }

        public MorpherUser InitialUser
        {
            get { return _initialUser; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                _initialUser = value;
                Reset();
            }
        }

        /// <summary>
        /// Initializes  the internal state variables.
        /// </summary>
        public void Reset()
        {
            _initialUserAttempted = false;
            _currentUserIndex = -1;
            _lastUserIndex = -1;
            _wrappingPerformed = false;
        }

        public MorpherUser GetNextUser()
        {
            if (!_initialUserAttempted)
            {
                _initialUserAttempted = true;

                UpdateInitialUser();

                _currentUserIndex = _lastUserIndex = -1;
                _wrappingPerformed = false;
                if (AutoRetry && _configuredUsers != null && _configuredUsers.Count > 0)
                {
                    _currentUserIndex = -1;
                    _lastUserIndex = _configuredUsers.Count - 1;

                    var initialUserIndex = GetInitialUserIndex();
                    if (initialUserIndex >= 0)
                    {
                        _currentUserIndex = initialUserIndex;
                        // With a single configured user that is also the initial user, there is
                        // nothing left to retry, so retries are disabled.
                        if (_lastUserIndex == 0) _lastUserIndex = -1;
                    }
                }

                // This can be null when no initial user was set and no configured user is valid.
                return _initialUser;
            }

            if (AutoRetry && _lastUserIndex >= 0 && _configuredUsers != null && _configuredUsers.Count > 0)
            {
                var initialUserIndex = GetInitialUserIndex();

                if (_currentUserIndex < _lastUserIndex)
                {
                    var nextUser = GetFirstValidUserInRange(_currentUserIndex + 1, _lastUserIndex, ref _currentUserIndex);
                    if (nextUser != null) return nextUser;
                }

                // Example with four users and the initial user at index 2: the second call scans
                // index 3, and the next call wraps to scan 0..1. Index 2 itself is never
                // revisited.
                if (!_wrappingPerformed && initialUserIndex > 0)
                {
                    _wrappingPerformed = true;
                    _lastUserIndex = initialUserIndex - 1;
                    return GetFirstValidUserInRange(0, _lastUserIndex, ref _currentUserIndex);
                }
            }

            return null;
        }

        private void UpdateInitialUser()
        {
            // An unset or invalid initial user falls back to the first valid configured user,
            // which may also be null.
            if (_initialUser != null && _initialUser.IsValid()) return;

            if (_configuredUsers == null || _configuredUsers.Count == 0) return;

            var index = 0;
            _initialUser = GetFirstValidUserInRange(0, _configuredUsers.Count - 1, ref index);
        }

        private MorpherUser GetFirstValidUserInRange(int firstIndex, int lastIndex, ref int currentIndex)
        {
            if (_configuredUsers == null || _configuredUsers.Count == 0)
            {
                return null;
            }

            // A scan that finds nothing leaves currentIndex past lastIndex, so the next call does
            // not rescan the same range.
            currentIndex = firstIndex;
            while (currentIndex <= lastIndex && currentIndex < _configuredUsers.Count)
            {
                if (_configuredUsers[currentIndex].IsValid()) return _configuredUsers[currentIndex];

                currentIndex++;
            }

            return null;
        }

        private int GetInitialUserIndex()
        {
            if (_configuredUsers == null || _configuredUsers.Count == 0) return -1;
            if (_initialUser == null) return -1;

            // Users are matched by Name. A result of -1 makes the first retry scan the whole list
            // with no wrap.
            return _configuredUsers.FindIndex(user => user.Name == _initialUser.Name);
        }
    }
}
