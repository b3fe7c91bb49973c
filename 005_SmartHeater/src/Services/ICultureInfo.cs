namespace SmartHeater.Services
{
	/// <summary>
	/// The device's language, given by the platform head (for example "de").
	/// </summary>
	public interface ICultureInfo
	{
		string GetLanguage();
	}
}
