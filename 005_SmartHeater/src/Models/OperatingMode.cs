namespace SmartHeater
{
	/// <summary>
	/// The heater's OperatingMode property (an int on com.beha.heater): 0 switches it off.
	/// </summary>
	public enum OperatingMode
	{
		Off = 0,
		On = 1,
		Frost = 2
	}
}
