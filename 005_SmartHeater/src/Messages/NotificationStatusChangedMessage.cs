using FenlaRo.SDK;

namespace SmartHeater
{
	/// <summary>
	/// Carries the new status of the push notification connection.
	/// </summary>
	public class NotificationStatusChangedMessage
	{
		public NotificationStatus Status { get; private set; }

		public NotificationStatusChangedMessage(NotificationStatus status)
		{
			Status = status;
		}
	}
}
