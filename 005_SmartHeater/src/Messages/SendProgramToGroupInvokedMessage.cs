namespace SmartHeater
{
	/// <summary>
	/// Asks for the current week program of the given place or room to be sent to its heaters.
	/// </summary>
	public class SendProgramToGroupInvokedMessage
	{
		public BaseInfoModel Context { get; private set; }

		public SendProgramToGroupInvokedMessage(BaseInfoModel context)
		{
			Context = context;
		}
	}
}
