namespace SmartHeater
{
	/// <summary>
	/// What a heater (or, agreed over its heaters, a room or place) is doing as the app shows it.
	/// Unknown is 0, so a heater without reported values reads as Unknown.
	/// </summary>
	public enum HeaterMode
	{
		Unknown,
		/// <summary>Not linked up yet (device state not OK) or not reachable by its station.</summary>
		Inactive,
		/// <summary>Reachable but its sensor is defective, so a target temperature does not apply.</summary>
		Inapliable,
		/// <summary>A value was sent and the heater has not answered yet.</summary>
		Waiting,
		Active,
		/// <summary>Rooms and places: their heaters' modes differ, so their program is overridden in part.</summary>
		Overridden,
		Off,
		Frost
	}
}
