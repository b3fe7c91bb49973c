namespace SmartHeater
{
	/// <summary>
	/// Carries no data; asks the screens showing a week program switch to work out its state again.
	/// </summary>
	public class UpdateProgramButtonMessage
	{
		public UpdateProgramButtonMessage()
		{
		}
	}
}
