/*
 * Message pairing a selected week program with the info model it was chosen for.
 */
namespace SmartHeater
{
	public class ProgramSelectedMessage
	{
		public WeekProgramInfoModel SelectedProgram { get; private set; }

		public BaseInfoModel Context {get; private set;}
		public ProgramSelectedMessage(BaseInfoModel context, WeekProgramInfoModel selectedProgram)
		{
			Context = context;
			SelectedProgram = selectedProgram;
		}
	}
}
