using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// Keeps the app's preferences in the SDK's preference store, each under its property's name.
	/// The store is FenlaRoManager's, so FenlaRoManager must be initialized before a preference is
	/// read or written.
	/// </summary>
	public class SmartHeaterPreferences : ISmartHeaterPreferences
	{
		public bool IsNewUser
		{
			get { return Preferences.GetObjectForKey(() => false); }
			set { Preferences.SetObjectForKey(value); }
		}

		IPreferenceService Preferences => FenlaRoManager.Current.Preferences;
	}
}
