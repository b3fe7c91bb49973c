namespace SmartHeater
{
	/// <summary>
	/// Asks for the given day program to be deleted. The message performs no deletion itself.
	/// </summary>
	public class DeleteDayProgramInvokedMessage
	{
		public DayModel Program { get; private set; }

		public DeleteDayProgramInvokedMessage(DayModel program)
		{
			Program = program;
		}
	}
}
