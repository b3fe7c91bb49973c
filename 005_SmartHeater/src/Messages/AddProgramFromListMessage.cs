namespace SmartHeater
{
	/// <summary>
	/// Carries the place week program that was just added, for the program list to show.
	/// </summary>
	public class AddProgramFromListMessage
	{
		public PlaceWeekProgram Program { get; private set; }

		public AddProgramFromListMessage(PlaceWeekProgram program)
		{
			Program = program;
		}
	}
}
