namespace SmartHeater
{
	/// <summary>
	/// Carries the room that was selected.
	/// </summary>
	public class ZoneSelectedMessage
	{
		public RoomInfoModel Zone { get; private set; }

		public ZoneSelectedMessage(RoomInfoModel zone)
		{
			Zone = zone;
		}
	}
}
