/*
 * Same linking contract without an SSL parameter; the SSL type comes separately from a device SSID
 * through GetSSLTypeFromCurrentWifiNetworkSSID.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LinkUp.SDK.Xamarin
{
	public interface ILinkUpService
	{
		#region Events

		event EventHandler<LinkUpState> StateChanged;
		#endregion

		Task<string> LinkUpDeviceAsync(string deviceToken, string wifiSSID, string wifiSSIDPassword,
			string deviceSSID = null, bool isNew = true);

		Task<IEnumerable<string>> GetAvailableDevicesAsync(string prefix);

		LinkUpSSLType GetSSLTypeFromCurrentWifiNetworkSSID(string deviceSSID);

		Task CancelLinkUpAsync();
	}
}
