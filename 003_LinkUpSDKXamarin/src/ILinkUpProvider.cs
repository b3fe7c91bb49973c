/*
 * Declares an asynchronous contract to link a device to Wi-Fi, list devices by prefix, cancel, and
 * read the current SSID, reporting progress through StateChanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LinkUp.SDK.Xamarin
{
	public interface ILinkUpProvider
	{
		#region Events

		event EventHandler<LinkUpState> StateChanged;
		#endregion

		Task<string> LinkUpDeviceAsync(string deviceToken, string wifiSSID, string wifiSSIDPassword,
			LinkUpSSLType sslType = LinkUpSSLType.Enabled, string deviceSSID = null, bool isNew = true);

		Task<IEnumerable<string>> GetAvailableDevicesAsync(string prefix);

		Task CancelLinkUpAsync();

		string GetCurrentWifiNetworkSSID();
	}
}
