namespace SmartHeater
{
	/// <summary>
	/// The app's own stored preferences.
	/// </summary>
	public interface ISmartHeaterPreferences
	{
		/// <summary>
		/// True after sign-up until the getting-started wizard has run; false by default.
		/// </summary>
		bool IsNewUser { get; set; }
	}
}
