namespace SmartHeater
{
	/// <summary>
	/// Asks for the given week program to be deleted. The message performs no deletion itself.
	/// </summary>
	public class DeleteWeekProgramInvokedMessage
	{
		public WeekProgramInfoModel Program { get; private set; }

		public DeleteWeekProgramInvokedMessage(WeekProgramInfoModel program)
		{
			Program = program;
		}
	}
}
