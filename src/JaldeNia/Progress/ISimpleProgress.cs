/*
 * Internal contract for a counter moving Value toward Total, with percent helpers and a
 * NotificationSize setting.
 */
namespace JaldeNia.Progress
{
    internal interface ISimpleProgress
    {
        /// <summary>
        /// Value has no setter here, so through this interface it changes only by the Increment
        /// methods.
        /// </summary>
        int Value { get; }
        int Total { get; set; }
        int NotificationSize { get; set; }

        void SetNotificationSizePercent(double percent);
        int GetTotalPercentInt(int value);
        double GetTotalPercentDouble(int value);
        void Increment();
        void IncrementUpTo(int newValue);
        void IncrementToEnd();
        void IncrementBy(int incrementSize);
    }
}
