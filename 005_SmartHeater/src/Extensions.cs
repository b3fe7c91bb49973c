using System.Threading;

namespace SmartHeater
{
    public static class Extensions
    {
        private static int _messageId;

        /// <summary>
        /// Numbers the commands sent to heaters, one after the other.
        /// </summary>
        public static int getNextMessageId()
        {
            return Interlocked.Increment(ref _messageId);
        }

        /// <summary>
        /// A value that was never measured is null or double.MinValue.
        /// </summary>
        public static bool IsMinOrNull(this double? value)
        {
            return value == null || value.Value == double.MinValue;
        }
    }
}
