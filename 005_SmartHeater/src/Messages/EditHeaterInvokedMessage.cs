namespace SmartHeater
{
	/// <summary>
	/// Asks for the given heater to be shown for editing.
	/// </summary>
	public class EditHeaterInvokedMessage
	{
		public HeaterInfoModel Heater { get; private set; }

		public EditHeaterInvokedMessage(HeaterInfoModel heater)
		{
			Heater = heater;
		}
	}
}
