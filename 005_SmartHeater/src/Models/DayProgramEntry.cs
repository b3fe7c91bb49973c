namespace SmartHeater.Models.WeekPrograms
{
	/// <summary>
	/// One switch point of a day program: from Time ("HH:mm") on, the heater holds Temperature.
	/// </summary>
	public class DayProgramEntry
	{
		public DayProgramEntry(string time, double temperature)
		{
			Time = time;
			Temperature = temperature;
		}

		public string Time { get; set; }

		public double Temperature { get; set; }
	}
}
