namespace SmartHeater.Services
{
	/// <summary>
	/// Facts about the phone that the layout needs, given by the platform head.
	/// </summary>
	public interface IDeviceInfo
	{
		bool IsIphoneXDevice();
	}
}
