/*
 * Message carrying the week program that changed.
 */
namespace SmartHeater
{
	public class WeekProgramChangedMessage
	{
		public WeekProgramInfoModel Program {get; private set;}

		public WeekProgramChangedMessage(WeekProgramInfoModel program)
		{
			this.Program = program;
		}
	}
}
