namespace SmartHeater
{
	/// <summary>
	/// Asks for the given day program to be shown for editing.
	/// </summary>
	public class EditDayProgramMessage
	{
		public DayModel Program { get; private set; }

		public EditDayProgramMessage(DayModel program)
		{
			Program = program;
		}
	}
}
