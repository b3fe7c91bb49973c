namespace SmartHeater
{
	/// <summary>
	/// Carries the day program that was just added, for the day program list to show.
	/// </summary>
	public class AddDayProgramToListMessage
	{
		public ZoneDayProgram Program { get; private set; }

		public AddDayProgramToListMessage(ZoneDayProgram program)
		{
			Program = program;
		}
	}
}
