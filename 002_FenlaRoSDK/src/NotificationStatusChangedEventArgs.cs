using System;

namespace FenlaRo.SDK
{
    /// <summary>
    /// Event argument that contain push notification status
    /// </summary>
    public class NotificationStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Push notification status
        /// </summary>
        public NotificationStatus Status { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="status"></param>
        public NotificationStatusChangedEventArgs(NotificationStatus status)
        {
            // The status is set only here, so each handler sees the same value that was raised.
            Status = status;
        }
    }
}
