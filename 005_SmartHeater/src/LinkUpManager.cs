using System.Threading.Tasks;
using FenlaRo.SDK;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
	public class LinkUpManager : ILinkUpManager
	{
		/// <summary>
		/// Checks run in order and stop at the first failure, showing one message and returning
		/// false; true only when on Wi-Fi whose SSID lacks "FenlaRo".
		/// </summary>
		public async Task<bool> CheckLinkUpPrerequisitesAsync()
		{
			if (!FenlaRoManager.Current.IsInternetAvailable)
			{
				await MvvmApp.Current.Presenter.ShowMessageAsync (Strings.AppName, Strings.ErrorLinkUpInternetNotAvailable);
				return false;
			}
			if (FenlaRoManager.Current.IsCellularNetwork)
			{
				await MvvmApp.Current.Presenter.ShowMessageAsync (Strings.AppName, Strings.ErrorLinkUpNoWifiConnected);
				return false;
			}

			var wifiCarrier = await FenlaRoManager.Current.GetCurrentWifiNetworkAsync ();

			if(wifiCarrier == null)
			{
				await MvvmApp.Current.Presenter.ShowMessageAsync (Strings.AppName, Strings.ErrorLinkUpWifiNotAvailable);
				return false;
			}
			// Contains is ordinal and case-sensitive, so other casings pass.
			if (wifiCarrier.NetworkSSID.Contains ("FenlaRo"))
			{
				await MvvmApp.Current.Presenter.ShowMessageAsync (Strings.AppName, Strings.ErrorLinkUpWifiConnectedToDevice);
				return false;
			}
			return true;
		}
		
	}
}
