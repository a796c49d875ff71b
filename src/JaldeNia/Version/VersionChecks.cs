/*
 * Update-check interval choices and version check error codes, with None as 0 in both.
 */
using System;

namespace JaldeNia.Version
{
    public enum VersionCheckInterval
    {
        None,
        Week,
        Month
    }

    public enum VersionCheckErrorCode
    {
        None,
        IncorrectRequest
    }
}
