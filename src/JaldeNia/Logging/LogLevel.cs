
/*
 * Severity levels for log entries, numbered 1 to 3, with no 0 member.
 */
namespace JaldeNia.Logging
{
    public enum LogLevel
    {
        Notification = 1,
        Warning = 2,
        Error = 3,
    }
}
