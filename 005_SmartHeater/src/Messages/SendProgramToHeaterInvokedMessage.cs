namespace SmartHeater
{
	/// <summary>
	/// Asks for the current week program of the given heater to be sent to it.
	/// </summary>
	public class SendProgramToHeaterInvokedMessage
	{
		public BaseInfoModel Context { get; private set; }

		public SendProgramToHeaterInvokedMessage(BaseInfoModel context)
		{
			Context = context;
		}
	}
}
